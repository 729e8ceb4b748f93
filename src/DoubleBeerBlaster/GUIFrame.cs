/*
 * Draws a framed panel of text: DrawMenuBackground builds the frame from a texture cut into a 3x3
 * grid, with the corners at native size and the edges and centre stretched to fill the rectangle,
 * and Draw then writes DisplayText line by line inside it. Initialize must run first, since it
 * stores the sprite batch, texture and font and derives the text inset and line height. MenuItem
 * holds one menu entry's text, action and data strings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DoubleBeerBlaster
{
    //GUI frame that can display multi-line text on the screen.

    public class GUIFrame
    {
        /// <summary>
        /// Only its measured height is used, as the spacing between lines.
        /// </summary>
        protected string LongestString = "This is longest string allowed";
        /// <summary>
        /// Lines that start with this prefix are drawn gray with the prefix removed.
        /// </summary>
        protected string DarkString = "<Dark>";
        /// <summary>
        /// Text is split on newline only, so a carriage return before it stays in the line.
        /// </summary>
        char[] Splitters = new char[] { '\n' };
        public string Name;
        public string DisplayText;
        protected SpriteBatch Sprites;
        protected Texture2D MenuTex;
        protected SpriteFont Font;
        protected Rectangle SourceRect;
        protected Rectangle DestRect;
        protected Rectangle MenuRect;
        /// <summary>
        /// DestPos, SourceRect and DestRect are scratch values reused by every draw call, which is
        /// why Draw sets DestPos.X only after the background has been drawn.
        /// </summary>
        protected Vector2 DestPos;

        protected Vector2 LineOffset;
        protected Vector2 LineSize;


        public void Initialize(SpriteBatch sprites, Texture2D tex, SpriteFont font, Rectangle rect)
        {
            Sprites = sprites;
            MenuTex = tex;
            Font = font;
            MenuRect = rect;
            // Text starts one corner tile in from the frame's top-left.
            LineOffset.X = MenuTex.Width / 3f;
            LineOffset.Y = MenuTex.Height / 3f;

            LineSize = font.MeasureString(LongestString);
            // Reset runs last, so overrides see every field already set.
            Reset();
        }
        public virtual void Reset()
        {
        }
        public virtual void Draw(GameTime gameTime)
        {
            Sprites.Begin();

            DrawMenuBackground(MenuRect,Color.White);

            // DisplayText must be set before Draw, because a null value throws here.
            string[] lines = DisplayText.Split(Splitters);


            DestPos.X = (int)(MenuRect.X + LineOffset.X);
            for (int line = 0; line < lines.GetLength(0); line++)
            {
                Color lineColor = Color.White;
                string lineText = lines[line];

                if (lineText.StartsWith(DarkString))
                {
                    lineText = lineText.Substring(DarkString.Length);
                    lineColor = Color.Gray;
                }
                DestPos.Y = (int)(MenuRect.Y + LineOffset.Y) + LineSize.Y * line;
                Sprites.DrawString(Font, lineText, DestPos, lineColor);
            }
            Sprites.End();
        }

        /// <summary>
        /// With a 96x96 texture and a 300x200 rect, tiles are 32x32, the top edge stretches to 236
        /// wide and the centre to 236x136. The rect must be at least two tiles in each direction,
        /// or the stretched pieces get negative sizes.
        /// </summary>
        protected void DrawMenuBackground(Rectangle rect,Color color)
        {
            // Menu has fixed size and corner elements.
            // draw Upper Left
            SourceRect.Width = MenuTex.Width / 3;
            SourceRect.Height = MenuTex.Height / 3;
            SourceRect.X = 0;
            SourceRect.Y = 0;
            DestPos.X = rect.X;
            DestPos.Y = rect.Y;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);
            // draw Upper right
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = 0;
            DestPos.X = rect.Right - SourceRect.Width;
            DestPos.Y = rect.Y;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);
            // bottom left
            SourceRect.X = 0;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestPos.X = rect.X;
            DestPos.Y = rect.Bottom - SourceRect.Height;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);
            // bottom right
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestPos.X = rect.Right - SourceRect.Width;
            DestPos.Y = rect.Bottom - SourceRect.Height;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);

            // Fill in the center with the background. 

            // top across
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = 0;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Y;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
            // left down
            SourceRect.X = 0;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.X;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
            // right down
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.Right - SourceRect.Width;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
            // bottom across
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Bottom - SourceRect.Height;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
            // center
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
        }

    }
    /// <summary>
    /// Plain holder for one menu entry; the constructor sets all three strings.
    /// </summary>
    public class MenuItem
    {
        public string Text;
        public string Action;
        public string Data;
        public MenuItem(string text, string action, string data)
        {
            Text = text;
            Action = action;
            Data = data;
        }
    }
}

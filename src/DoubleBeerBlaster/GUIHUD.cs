/*
 * Draws the HUD: a background that is full-view or framed, and during play two side gauges showing
 * the light and dark receivers' fill amounts, plus a foreground overlay and divider strips. A
 * single Rectangle field is reused for every destination, so each step sets the fields it needs
 * before drawing. DrawBackground and Draw each open and close their own SpriteBatch pass and must
 * not be called inside another Begin/End. Initialize must run before drawing, and so must
 * LoadContent, since each sets fields the drawing reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DoubleBeerBlaster
{
    class GUIHUD
    {
        private DBBGame TheGame;

        private Texture2D BackgroundTex;
        private Texture2D ForegroundTex;
        private Texture2D BottomTex;
        private Texture2D TopTex;
        private Texture2D EmptyTex;
        private Texture2D FullTex;
        private Texture2D BorderTex;
        private Texture2D DividerTex;

        /// <summary>
        /// Shared scratch destination. Its values carry over between draw steps.
        /// </summary>
        private Rectangle Rect;

        public void Initialize(DBBGame game)
        {
            TheGame = game;
            Rect = new Rectangle();
        }

        public void LoadContent(ContentManager content)
        {
            BackgroundTex = content.Load<Texture2D>(@"HUD\Background");
            ForegroundTex = content.Load<Texture2D>(@"HUD\Foreground");
            BottomTex = content.Load<Texture2D>(@"HUD\Bottom");
            TopTex = content.Load<Texture2D>(@"HUD\EmptyTop");
            EmptyTex = content.Load<Texture2D>(@"HUD\EmptyTile");
            FullTex = content.Load<Texture2D>(@"HUD\BeerTile");
            BorderTex = content.Load<Texture2D>(@"HUD\Foam");
            DividerTex = content.Load<Texture2D>(@"HUD\Divider");
        }

        public void Update(GameTime gameTime)
        {
        }

        public void DrawBackground(GameTime gameTime, bool inGame)
        {
            TheGame.spriteBatch.Begin();

            // In game, the background leaves a column of TopTex.Width free at each side for the
            // gauges; otherwise it covers the whole view.
            if (inGame)
            {
                Rect.X = TopTex.Width;
            }
            else
            {
                Rect.X = 0;
            }
            Rect.Y = 0;
            if (inGame)
            {
                Rect.Width = TheGame.ViewWidth - (TopTex.Width * 2);
            }
            else
            {
                Rect.Width = TheGame.ViewWidth;
            }
            Rect.Height = TheGame.ViewHeight;
            TheGame.spriteBatch.Draw(BackgroundTex, Rect, Color.White);

            TheGame.spriteBatch.End();
        }

        public void Draw(GameTime gameTime)
        {
            // Calculate the scores:
            float LeftScore = TheGame.LightReceiver.FillAmount;
            // Both fill amounts act as fractions of the gauge height: 0 draws an empty gauge, and
            // larger values raise the beer line. The right gauge is placed so its right edge meets
            // the view's edge, using the foam texture's width.
            float RightScore = TheGame.DarkReceiver.FillAmount;

            TheGame.spriteBatch.Begin();

            // Draw Left:
            DrawScore(LeftScore, 0, false);

            // Draw Right:
            DrawScore(RightScore, (TheGame.ViewWidth - BorderTex.Width), true);

            // Draw Foreground:
            Rect.X = TopTex.Width;
            // The Y and Height set here are left in place for the two divider draws below.
            Rect.Y = 0;
            Rect.Width = TheGame.ViewWidth - (TopTex.Width * 2);
            Rect.Height = TheGame.ViewHeight;
            TheGame.spriteBatch.Draw(ForegroundTex, Rect, Color.White);

            // Draw Divider:
            Rect.X = TopTex.Width - (DividerTex.Width / 2);
            Rect.Width = DividerTex.Width;
            TheGame.spriteBatch.Draw(DividerTex, Rect, Color.White);
            // The second divider mirrors the first at TopTex.Width from the right edge.
            // Subtracting half the divider width centres each divider on its seam.
            Rect.X = TheGame.ViewWidth - TopTex.Width - (DividerTex.Width / 2);
            TheGame.spriteBatch.Draw(DividerTex, Rect, Color.White);

            TheGame.spriteBatch.End();
        }

        private void DrawScore(float score, int x, bool dark)
        {
            Vector2 pos = Vector2.Zero;
            // The beer line is measured over the height above the bottom cap. With ViewHeight 720,
            // a 40-pixel bottom cap and score 0.25, cupHeight is 680 and the line sits at 0.75 ×
            // 680 = 510.
            int cupHeight = TheGame.ViewHeight - BottomTex.Height;
            // Draw the Bottom cap:
            pos.X = x;
            pos.Y = TheGame.ViewHeight - BottomTex.Height;
            TheGame.spriteBatch.Draw(BottomTex, pos, Color.White);

            // Draw the Top cap:
            pos.Y = 0;
            TheGame.spriteBatch.Draw(TopTex, pos, Color.White);

            // Draw the Beer
            Rect.X = x;
            Rect.Y = TopTex.Height;
            Rect.Width = EmptyTex.Width;
            // The empty part runs from just under the top cap down to the beer line, which is y
            // 510 in the example.
            Rect.Height = (int)((1.0f - score) * cupHeight) - TopTex.Height;
            TheGame.spriteBatch.Draw(EmptyTex, Rect, Color.White);

            Rect.Y = (int)((1.0f - score) * cupHeight);
            // The full part runs from the beer line to the top of the bottom cap: 720 − 510 − 40 =
            // 170 pixels in the example. At score 0 it is 0 pixels tall.
            Rect.Height = TheGame.ViewHeight - (int)((1.0f - score) * cupHeight) - BottomTex.Height;
            TheGame.spriteBatch.Draw(FullTex, Rect, Color.White);

            // Draw the Foam
            pos.Y = (int)((1.0f - score) * cupHeight) - (BorderTex.Height / 2);
            // The foam is centred vertically on the beer line.
            TheGame.spriteBatch.Draw(BorderTex, pos, Color.White);
        }
    }
}

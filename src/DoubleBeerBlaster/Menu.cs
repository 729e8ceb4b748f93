/*
 * A vertical list menu, drawn as a GUIFrame, that moves a cursor with the pad's directions and
 * returns the highlighted item when A is pressed. When SubMenu is set, all input goes to the
 * sub-menu, and this menu is drawn dimmed beneath it. Update returns null on frames with no
 * selection, which callers treat as "keep waiting". Each menu keeps its own pad state across
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DoubleBeerBlaster
{
    public class Menu : GUIFrame
    {
        Utilities.PadState CurrentPadState;

        int CursorPos;

        List<MenuItem> Items;

        /// <summary>
        /// Caps how many rows Draw shows.
        /// </summary>
        int MaxNumItems = 10;

        public Menu PreviousMenu;

        public Menu SubMenu;

        public Menu() : base()
        {
            Items = new List<MenuItem>();
        }

        public override void Reset()
        {
            CurrentPadState.Reset();
            CurrentPadState.CursorSpeed = 0.1f;
            CursorPos = 0;
        }

        public void AddItem(MenuItem item)
        {
            Items.Add(item);
        }

        public MenuItem Update(GameTime gameTime)
        {
            if (SubMenu == null)
            {
                bool Right = false;
                bool Left = false;
                bool Up = false;
                bool Down = false;

                Utilities.CheckDirections(0, out Left, out Right, out Up, out Down, ref CurrentPadState);

                // The cursor stops at both ends instead of wrapping: Down on the last item or Up
                // on the first does nothing and plays no sound. Down is tested first, so it wins
                // if both report true.
                if (Down && CursorPos < Items.Count - 1)
                {
                    SoundManager.Get().PlaySound("blip1");
                    CursorPos++;
                }
                else if (Up && CursorPos > 0)
                {
                    SoundManager.Get().PlaySound("blip1");
                    CursorPos--;
                }

                // Buttons are read after the cursor moves, so a move and an A press in the same
                // frame select the newly highlighted item.
                Utilities.CheckButtons(0, ref CurrentPadState);

                if (CurrentPadState.PressedA)
                {
                    SoundManager.Get().PlaySound("doubleblip");

                    return Items[CursorPos];
                }

                return null;
            }
            else
            {
                // The sub-menu's result is passed straight up; this menu's cursor and buttons are
                // not read while a sub-menu is open.
                return SubMenu.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Sprites.Begin();

            Color menuColor = Color.White;
            Color textColor = Color.Gray;
            Color cursorColor = Color.White;

            if (SubMenu != null)
            {
                menuColor = Color.Gray;
                // The dimmed colours mark the parent as inactive. The cursor row uses the same
                // dark colour, so no highlight shows.
                textColor = new Color(50, 50, 50);
                cursorColor = textColor;
            }

            DrawMenuBackground(MenuRect, menuColor);

            DestPos.X = (int)(MenuRect.X + LineOffset.X);
            DestPos.Y = (int)(MenuRect.Y + LineOffset.Y);

            String ItemText;
            Color ItemDrawColor = Color.Red;
            int numItemsToDisplay = Math.Min(MaxNumItems, Items.Count);
            for (int i = 0; i < numItemsToDisplay; ++i)
            {
                ItemText = Items[i].Text;

                // Row i sits LineSize.Y × i below the first line; with LineSize.Y of 30, row 2 is
                // 60 pixels down.
                DestPos.Y = (int)(MenuRect.Y + LineOffset.Y) + LineSize.Y * i;
                if (i == CursorPos)
                {
                    ItemDrawColor = cursorColor;
                }
                else
                {
                    ItemDrawColor = textColor;
                }
                Sprites.DrawString(Font, ItemText, DestPos, ItemDrawColor);
            }

            Sprites.End();

            // The sub-menu draws after this menu's batch ends, so it appears on top.
            if (SubMenu != null)
            {
                SubMenu.Draw(gameTime);
            }
        }
    }
}

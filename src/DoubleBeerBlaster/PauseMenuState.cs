/*
 * Pauses by holding on to the state that was running. Start returns to that saved state. The
 * MainMenu offers Quit, Continue (to the game's playing state) and Restart (to the game's title
 * screen); any other action is ignored.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static DoubleBeerBlaster.Utilities;

namespace DoubleBeerBlaster
{
    public class PauseMenuState : GameState
    {
        #region State

        /// <summary>
        /// The state that was active when the pause began; it is restored on Start.
        /// </summary>
        private GameState mSavedGameState;

        #endregion State

        public PauseMenuState(MenuManager menuManager, GameState savedGameState)
            : base(menuManager)
        {
            mSavedGameState = savedGameState;
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, PadState padState)
        {
            // Check for un-pause
            if (padState.PressedStart)
            {
                game.CurrentGameState = mSavedGameState;
                // Returning here keeps the menu from also handling input in the frame that
                // resumes.
                return;
            }

            Menu menu = mMenuManager.GetMenu("MainMenu");

            MenuItem selectedItem = menu.Update(gameTime);
            if (selectedItem != null)
            {
                if (selectedItem.Action == "Quit")
                {
                    game.Exit();
                }
                else if (selectedItem.Action == "Continue")
                {
                    game.CurrentGameState = game.PlayingState;
                }
                else if (selectedItem.Action == "Restart")
                {
                    // Restart goes to the game's stored title screen instance rather than starting
                    // a round directly.
                    game.CurrentGameState = game.TitleScreen;
                }
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetMenu("MainMenu").Draw(gameTime);
        }

    }
}

/*
 * Runs the title menu and switches state by the chosen item's Action. Play opens difficulty
 * selection, Instructions uses the game's stored instructions screen, Credits opens a new credits
 * screen and Quit exits. Other actions leave the menu open.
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
    public class TitleMenuState : GameState
    {
        public TitleMenuState(MenuManager menuManager)
            : base(menuManager)
        {
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, PadState padState)
        {

            Menu menu = mMenuManager.GetMenu("TitleMenu");

            MenuItem selectedItem = menu.Update(gameTime);
            if (selectedItem != null)
            {
                if (selectedItem.Action == "Play")
                {
                    game.CurrentGameState = new DifficultySelectionState(mMenuManager);
                }
                else if (selectedItem.Action == "Instructions")
                {
                    // The stored instance has its picture loaded through LoadContent; a newly
                    // built InstructionsState would draw nothing until its LoadContent ran.
                    game.CurrentGameState = game.InstructionsScreen;
                }
                else if (selectedItem.Action == "Credits")
                {
                    game.CurrentGameState = new CreditsState(mMenuManager);
                }
                else if (selectedItem.Action == "Quit")
                {
                    game.Exit();
                }
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetMenu("TitleMenu").Draw(gameTime);
        }
    }
}

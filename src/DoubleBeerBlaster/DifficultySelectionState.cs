/*
 * Runs the difficulty menu and, once an item is chosen, stores the matching difficulty on the game
 * and starts the Ready countdown.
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
    public class DifficultySelectionState : GameState
    {
        public DifficultySelectionState(MenuManager menuManager)
            : base(menuManager)
        {
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, PadState padState)
        {
            Menu menu = mMenuManager.GetMenu("DifficultyMenu");

            // Gives the Input to the Menu object.
            MenuItem selectedItem = menu.Update(gameTime);

            // Update allows for the selecting of a MenuItem:
            if (selectedItem != null)
            {
                // The item's Action text is parsed case-insensitively as an EDifficulty name, so
                // menu actions must match enum member names; Enum.Parse throws when none matches.
                game.Difficulty = (EDifficulty)Enum.Parse(typeof(EDifficulty), selectedItem.Action, true);
                // The countdown's deadline is measured from this frame's game time.
                game.CurrentGameState = new ReadyScreenState(game, mMenuManager, gameTime);
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetMenu("DifficultyMenu").Draw(gameTime);
            mMenuManager.GetFrame("DifficultyMenuTitle").Draw(gameTime);
        }
    }
}

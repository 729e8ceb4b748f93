/*
 * Shows "Go!" for one second after the Ready countdown. Then it makes the game's playing state
 * current, restarts its round and starts the music. The deadline is fixed from the game time at
 * construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleBeerBlaster
{
    public class GoScreenState : GameState
    {
        private TimeSpan mStartTime;

        private TimeSpan mEndTime;

        private readonly TimeSpan mWaitTime = TimeSpan.FromSeconds(1.0);

        public GoScreenState(MenuManager menuManager, GameTime gameTime)
            : base(menuManager)
        {
            mStartTime = gameTime.TotalGameTime;
            mEndTime = mStartTime + mWaitTime;
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, Utilities.PadState padState)
        {
            // Calculate how much time is remaining and update interior GUI Frame's text.
            TimeSpan remainingTime = mEndTime - gameTime.TotalGameTime;
            // The switch happens on the first frame past the deadline; a frame at exactly zero
            // still shows the text.
            if (remainingTime < TimeSpan.Zero)
            {
                game.CurrentGameState = game.PlayingState;
                // The round is restarted in the same frame as the switch, so the playing state's
                // first Update sees a fresh round clock and level.
                game.PlayingState.RestartGame(game, gameTime);
                SoundManager.Get().PlayMusic("BeerBottles");
            }
            else
            {
                mMenuManager.GetFrame("GetReady").DisplayText = string.Format("Go!");
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetFrame("GetReady").Draw(gameTime);
        }
    }
}

/*
 * Counts down the configured ReadyWaitTime before play, showing the seconds left in the GetReady
 * frame. When the time is up, it hands over to a new GoScreenState started at the current game
 * time.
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
    public class ReadyScreenState : GameState
    {
        private TimeSpan mStartTime;

        private TimeSpan mEndTime;

        public ReadyScreenState(DBBGame game, MenuManager menuManager, GameTime gameTime)
            : base(menuManager)
        {
            mStartTime = gameTime.TotalGameTime;
            // The deadline is fixed at construction, so each countdown needs a new instance.
            mEndTime = mStartTime + TimeSpan.FromSeconds(game.GameConfiguration.ReadyWaitTime);
            
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, Utilities.PadState padState)
        {
            // Calculate how much time is remaining and update interior GUI Frame's text.
            TimeSpan remainingTime = mEndTime - gameTime.TotalGameTime;
            if (remainingTime < TimeSpan.Zero)
            {
                game.CurrentGameState = new GoScreenState(mMenuManager, gameTime);
            }
            else
            {
                // Seconds is the whole-seconds part of the time left, plus one: with 2.4 s left it
                // shows 3, and in the final part-second it shows 1.
                mMenuManager.GetFrame("GetReady").DisplayText = string.Format("Get Ready! {0}", remainingTime.Seconds + 1);
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetFrame("GetReady").Draw(gameTime);
        }
    }
}

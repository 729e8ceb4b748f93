/*
 * Runs a timed round. Each frame it checks for pause and counts down the light and dark drink
 * windows opened by OnMugFull, emptying the matching receiver when a window closes. It then
 * updates the round clock, activates enemies whose start time has arrived and hands off to the
 * game's own update. RestartGame sets the round end time, clears the components and loads the
 * level, so it must run before a round begins. Drink counts and penalties build up here and are
 * shown by the nested RoundEndState when the clock runs out.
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
    public class PlayingGameState : GameState
    {
        public float LeftDrinkTotal
        {
            get { return mLeftDrinkTotal; }
        }
        public float RightDrinkTotal
        {
            get { return mRightDrinkTotal; }
        }
        
        public PlayingGameState(DBBGame game, MenuManager menuManager)
            : base(menuManager)
        {
            TheGame = game;
            IsInGame = true;
        }

        public void Reset()
        {
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, PadState padState)
        {
            // Check for Pausing:
            if (padState.PressedStart)
            {
                // The pause state holds this instance, so Start resumes this same object.
                game.CurrentGameState = new PauseMenuState(mMenuManager, this);
                return;
            }

            if (mDrinkLeft)
            {
                TimeSpan remainingTime = mDrinkLeftEndTime - gameTime.TotalGameTime;
                if (remainingTime > TimeSpan.Zero)
                {
                    // Whole seconds are rounded up: with 2.3 s left it shows 3, and with 0.4 s it
                    // shows 1.
                    mMenuManager.GetFrame("DrinkLeft").DisplayText = string.Format("Drink Left! {0}...", (int)remainingTime.TotalSeconds + 1);
                }
                else
                {
                    mDrinkLeft = false;
                    // When the window ends, the light receiver is emptied and the left banner
                    // stops drawing.
                    TheGame.LightReceiver.Empty();
                }
            }
            if (mDrinkRight)
            {
                TimeSpan remainingTime = mDrinkRightEndTime - gameTime.TotalGameTime;

                if (remainingTime > TimeSpan.Zero)
                {
                    mMenuManager.GetFrame("DrinkRight").DisplayText = string.Format("Drink Right! {0}...", (int)remainingTime.TotalSeconds + 1);
                }
                else
                {
                    mDrinkRight = false;
                    TheGame.DarkReceiver.Empty();
                }
            }

            TimeSpan gameRemainingTime = mRoundEndTime - gameTime.TotalGameTime;
            if (gameRemainingTime > TimeSpan.Zero)
            {
                // Uses the same rounding up as the drink countdowns.
                mMenuManager.GetFrame("RoundTime").DisplayText = string.Format("{0}", (int)gameRemainingTime.TotalSeconds + 1);
            }
            else
            {
                // The round end screen is built on the frame the clock passes zero, and it
                // captures the totals at that moment.
                game.CurrentGameState = new RoundEndState(TheGame, mMenuManager, gameTime);
            }

            foreach (GOEnemy enemy in TheGame.EnemyList)
            {
                // An enemy joins the components on the first frame that CurrentRoundTime reaches
                // its StartTime. The Active flag keeps it from being added again on later frames.
                if (enemy.Active == false && enemy.StartTime <= TheGame.CurrentRoundTime)
                {
                    enemy.Active = true;
                    TheGame.Components.Add(enemy);
                }
            }

            game.UpdateGame(gameTime);
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            // Each banner is drawn only while its drink window is open.
            if (mDrinkLeft)
            {
                mMenuManager.GetFrame("DrinkLeft").Draw(gameTime);
            }
            if (mDrinkRight)
            {
                mMenuManager.GetFrame("DrinkRight").Draw(gameTime);
            }
            mMenuManager.GetFrame("RoundTime").Draw(gameTime);
            game.DrawGame(gameTime);
        }

        /// <summary>
        /// A light mug adds one to the left total and opens the left drink window for DrinkTime
        /// seconds from now; a dark mug does the same on the right. A mug filling again while its
        /// window is open restarts that timer. Other beer types change nothing.
        /// </summary>
        public void OnMugFull(GameObject mug, GameTime gameTime)
        {
            if (mug.BeerType == EBeerType.Light)
            {
                mLeftDrinkTotal++;
                mDrinkLeft = true;
                SoundManager.Get().PlaySound("DrinkLeft");
                mDrinkLeftEndTime = gameTime.TotalGameTime + TimeSpan.FromSeconds(TheGame.GameConfiguration.DrinkTime);
            }
            else if (mug.BeerType == EBeerType.Dark)
            {
                mRightDrinkTotal++;
                mDrinkRight = true;
                SoundManager.Get().PlaySound("DrinkRight");
                mDrinkRightEndTime = gameTime.TotalGameTime + TimeSpan.FromSeconds(TheGame.GameConfiguration.DrinkTime);
            }
        }

        public void TakePenalty()
        {
            // Each penalty adds the configured amount; only RestartGame resets the total.
            PenaltyScore += TheGame.GameConfiguration.PenaltyAmount;
        }

        public void RestartGame(DBBGame game, GameTime gameTime)
        {
            // Receivers, drink windows, totals and penalty are all cleared before the round clock
            // is set.
            game.DarkReceiver.Empty();
            game.LightReceiver.Empty();
            mDrinkLeft = false;
            mDrinkRight = false;
            mLeftDrinkTotal = 0.0f;
            mRightDrinkTotal = 0.0f;
            PenaltyScore = 0.0f;
            mRoundEndTime = gameTime.TotalGameTime + TimeSpan.FromSeconds(game.GameConfiguration.RoundTime);
            // RoundStartTime is stored in seconds and read from the game's CurrentTime, not from
            // the gameTime argument.
            TheGame.RoundStartTime = (float)TheGame.CurrentTime.TotalGameTime.TotalSeconds;
            
            // Components are cleared before the level loads, so nothing from the previous round
            // remains in the update and draw lists.
            TheGame.Components.Clear();

 
            TheGame.LoadLevel("Content\\Level.xml");
        }

        public class RoundEndState : GameState
        {
            public RoundEndState(DBBGame game, MenuManager menuManager, GameTime gameTime)
                : base(menuManager)
            {
                // The score text is written only once, here, so it shows the totals from when the
                // round ended. The penalty is truncated to a whole number, while the drink totals
                // print as floats.
                mMenuManager.GetFrame("Score").DisplayText = string.Format("Light Beer Drank: {0} oz.\nDark Beer Drank: {1} oz.\nPenalty: {2} oz.\n",
                    game.PlayingState.LeftDrinkTotal, game.PlayingState.RightDrinkTotal, (int)game.PlayingState.PenaltyScore);
            }

            protected override void CoreUpdate(DBBGame game, GameTime gameTime, PadState padState)
            {

                Menu menu = mMenuManager.GetMenu("RoundEndMenu");

                MenuItem selectedItem = menu.Update(gameTime);

                if (selectedItem != null)
                {
                    // Restart returns to a new title menu; any other action is ignored.
                    if (selectedItem.Action == "Quit")
                    {
                        game.Exit();
                    }
                    else if (selectedItem.Action == "Restart")
                    {
                        // Sets the game state to the title menu.
                        game.CurrentGameState = new TitleMenuState(mMenuManager);
                    }
                }
            }

            protected override void CoreDraw(DBBGame game, GameTime gameTime)
            {
                mMenuManager.GetMenu("RoundEndMenu").Draw(gameTime);
                mMenuManager.GetFrame("Score").Draw(gameTime);
            }
        }

        #region State

        private DBBGame TheGame;

        private TimeSpan mDrinkLeftEndTime;

        private TimeSpan mDrinkRightEndTime;

        private TimeSpan mRoundEndTime;

        private bool mDrinkLeft;

        private bool mDrinkRight;

        private float mLeftDrinkTotal;

        private float mRightDrinkTotal;

        public float PenaltyScore;
        #endregion State
    }
}

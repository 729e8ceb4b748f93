/*
 * Shows the Credits frame and, on Start or A, plays a confirmation sound and returns to a new
 * title menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleBeerBlaster
{
    public class CreditsState : GameState
    {
        public CreditsState(MenuManager menuManager)
            : base(menuManager)
        {
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, Utilities.PadState padState)
        {
            // Input arrives in the pad state passed down from GameState.Update; this state reads
            // no controller itself.
            if (padState.PressedStart || padState.PressedA)
            {
                SoundManager.Get().PlaySound("doubleblip");
                game.CurrentGameState = new TitleMenuState(mMenuManager);
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            mMenuManager.GetFrame("Credits").Draw(gameTime);
        }
    }
}

/*
 * Base class for screens. Update exits the game on Escape and then calls the subclass's
 * CoreUpdate. Draw paints the shared background first, framed when IsInGame is set, and then calls
 * CoreDraw. Subclasses change screens by assigning game.CurrentGameState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleBeerBlaster
{
    public abstract class GameState
    {
        /// <summary>
        /// Only subclasses set this; it chooses which background layout Draw requests.
        /// </summary>
        private bool mIsInGame;

        protected MenuManager mMenuManager;

        public bool IsInGame
        {
            get { return mIsInGame; }
            protected set { mIsInGame = value; }
        }

        public GameState(MenuManager menuManager)
        {
            mMenuManager = menuManager;
        }

        public virtual void LoadContent(DBBGame game)
        {
        }

        public void Update(DBBGame game, GameTime gameTime, Utilities.PadState padState)
        {
            // Checked every frame in every state, before the state's own logic.
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                game.Exit();
            }
            CoreUpdate(game, gameTime, padState);
        }

        protected abstract void CoreUpdate(DBBGame game, GameTime gameTime, Utilities.PadState padState);

        public void Draw(DBBGame game, GameTime gameTime)
        {
            game.DrawBackground(gameTime, IsInGame);
            CoreDraw(game, gameTime);
        }

        protected abstract void CoreDraw(DBBGame game, GameTime gameTime);
    }
}

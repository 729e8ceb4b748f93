/*
 * Shows the title picture stretched over the view. On Start or A, it plays a confirmation sound
 * and moves to a new title menu. The picture is loaded in LoadContent, and until then CoreDraw
 * adds nothing over the background.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleBeerBlaster
{
    public class TitleScreenState : GameState
    {
        public TitleScreenState(MenuManager menuManager)
            : base(menuManager)
        {
        }

        public override void LoadContent(DBBGame game)
        {
            SplashScreenTexture = game.Content.Load<Texture2D>(@"Textures\Title");
            ComicSansFont = game.Content.Load<SpriteFont>(@"HUD\ComicSans");
        }

        protected override void CoreUpdate(DBBGame game, GameTime gameTime, Utilities.PadState padState)
        {
            if (padState.PressedStart || padState.PressedA)
            {
                SoundManager.Get().PlaySound("doubleblip");
                game.CurrentGameState = new TitleMenuState(mMenuManager);
            }
        }

        protected override void CoreDraw(DBBGame game, GameTime gameTime)
        {
            if (SplashScreenTexture != null)
            {
                game.spriteBatch.Begin();

                game.spriteBatch.Draw(SplashScreenTexture, new Rectangle(0, 0, game.ViewWidth, game.ViewHeight), Color.White);

                game.spriteBatch.End();
            }
        }

        private Texture2D SplashScreenTexture;
        private SpriteFont ComicSansFont;
    }
}

/*
 * Base class for every object that has a position, facing, collision radius and beer type in
 * play-area units. Draw turns those values into a pixel rectangle centred on the position and
 * tints it with the configured colour for the object's beer type. DrawFluid and ReactToFluid are
 * empty hooks that subclasses override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DoubleBeerBlaster
{
    public class GameObject : DrawableGameComponent
    {
        protected Texture2D SpriteTexture;

        protected float mRadius;
        protected EBeerType mBeerType;
        protected float SpeedScalar = 0.5f;
        
        protected Vector2 mPosition = new Vector2();
        protected Vector2 mDirection = new Vector2();
        protected float SpriteScaleModifier = 1.0f;

        public GameObject(Game game, EBeerType beerType,  Vector2 startPos) : base(game)
        {
            mPosition = startPos;
            mDirection = Vector2.UnitX;
            mBeerType = beerType;
        }

        public DBBGame TheGame { get { return (DBBGame)Game; } }
        public Vector2 Position
        {
            get { return mPosition; }
        }
        public Vector2 Direction
        {
            get { return mDirection; }
        }
        public float Radius
        {
            get { return mRadius; }
        }
        public EBeerType BeerType
        {
            get { return mBeerType; }
        }

        protected override void LoadContent()
        {
        }

        protected Vector2 ConstrainToBoundary(Vector2 pos)
        {
            // Clamps each axis so the whole circle of radius mRadius stays inside the play area,
            // not just its centre.
            return new Vector2(Utilities.Clamp(pos.X, TheGame.MinX+mRadius, TheGame.MaxX-mRadius),
                Utilities.Clamp(pos.Y, TheGame.MinY + mRadius, TheGame.MaxY-mRadius));
        }

        public override void Draw(GameTime gameTime)
        {
            float prevRadius = mRadius;
            // temporarily scale the radius so the sprite is drawn larger than the collision size
            mRadius = mRadius * SpriteScaleModifier;

            Vector2 drawPos;
            // Both axes use ViewHeight, so one play-area unit equals one view height in pixels.
            drawPos.X = Position.X * TheGame.ViewHeight;
            drawPos.Y = Position.Y * TheGame.ViewHeight;

            int ViewRadius = (int)(mRadius * TheGame.ViewHeight);

            if (SpriteTexture != null)
            {
                TheGame.spriteBatch.Begin();

                // The origin is half the texture width on both axes, so the sprite rotates about
                // its middle, which sits on the object's position.
                TheGame.spriteBatch.Draw(SpriteTexture,
                    new Rectangle((int)drawPos.X, (int)drawPos.Y, ViewRadius * 2, ViewRadius * 2), null,
                    BeerType == EBeerType.Dark ? TheGame.GameConfiguration.DarkBeerColor : TheGame.GameConfiguration.LightBeerColor,
                    Utilities.Vec2ToRadians(mDirection), new Vector2(SpriteTexture.Width / 2.0f),
                    SpriteEffects.None, 0);

                TheGame.spriteBatch.End();
            }

            // Restoring the radius matters because mRadius also drives the boundary clamp and
            // collision tests.
            mRadius = prevRadius;
        }

        public virtual void DrawFluid(GameTime gameTime)
        {}

        /// <summary>
        /// The default reaction changes nothing and returns true.
        /// </summary>
        public virtual bool ReactToFluid(BeerParticle fluid, BeerSpray spray)
        {
            return true;
        }
    }
}

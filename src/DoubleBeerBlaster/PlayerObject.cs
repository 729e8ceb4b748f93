#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace DoubleBeerBlaster
{
    /// <summary>
    /// Player controlled by the pad in PlayerIndex.One. The left stick moves it, the right stick
    /// aims the pour, and the triggers pick the beer type.
    /// </summary>
    public class PlayerObject : GameObject
    {
        ////////////////////////////
        // GameObject Implementation
        public float PenaltyScore;

        public PlayerObject(Game game, EBeerType beerType, Vector2 startPos) :
            base(game, beerType, startPos)
        {
            // Draw multiplies mRadius by this only while drawing, so the sprite is 1.5x the
            // collision circle.
            SpriteScaleModifier = 1.5f;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            SpriteTexture = Game.Content.Load<Texture2D>("Textures\\Player");
            TapTexture = Game.Content.Load<Texture2D>("Textures\\PlayerTap");

            // Positions and radii are in view-height units, since Draw multiplies them by
            // ViewHeight. At 720 px this is a 36 px collision radius, and 54 px once drawn.
            mRadius = 0.05f;

            // Create our associated spray system
            Spray = new BeerSpray(Game, this);
            // Update and Draw both use Spray, so they rely on LoadContent having run first.
            Spray.Initialize();
        }

        /// <summary>
        /// Given the position for a player, check for any collisions in the game area
        /// If a collision is detected, then resolve it and return a new position
        /// </summary>
        /// <param name="objList"></param>
        /// <param name="currentPos"></param>
        private Vector2 ResolveCollisions(GameComponentCollection objList, Vector2 currentPos)
        {
            // This is a single pass, so pushing away from one object can create a new overlap with
            // an object already checked.
            foreach (GameObject go in objList)
            {
                if (go != this)
                {
                    // Collide with the rectangles
                    Vector2 difference = currentPos - go.Position;
                    float rad_sum = go.Radius + Radius;

                    float diffl = difference.Length();
                    if (diffl < rad_sum)
                    {
                        difference.Normalize();
                        // Pushes out along the centre line by the overlap. With radii of 0.05 each
                        // at distance 0.06, the move is 0.04, leaving the centres exactly 0.1
                        // apart.
                        currentPos += difference * (go.Radius + Radius - diffl);
                    }
                }
            }

            return currentPos;
        }

        public Vector2 Velocity;

        public override void Update(GameTime gameTime)
        {
            // Read the gamepad device index for player0
            GamePadState gps = GamePad.GetState(PlayerIndex.One);

            if (gps.Triggers.Left > 0.1f)
                mBeerType = EBeerType.Light;
            // This is checked after the left trigger, so Dark wins when both triggers are held.
            if (gps.Triggers.Right > 0.1f)
                mBeerType = EBeerType.Dark;

            // Reset velocity
            if (gps.ThumbSticks.Left != Vector2.Zero)
                Velocity = gps.ThumbSticks.Left * new Vector2(1, -1) * SpeedScalar;
            else
                Velocity = Vector2.Zero;

            // Update the position
            Vector2 newPos = mPosition + Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Update the pour direction
            Vector2 dir = gps.ThumbSticks.Right;
            // Inside the 0.2 dead zone the previous direction is kept, so the tap stays aimed
            // after the stick is released.
            if (dir.Length() > 0.2f)
            {
                mDirection.X = dir.X;
                mDirection.Y = -dir.Y;
                mDirection.Normalize();
            }

            // Resolve any collisions
            newPos = ResolveCollisions(Game.Components, newPos);

            // Make sure we don't go out of the game area
            newPos = ConstrainToBoundary(newPos);

            mPosition = newPos;

            Spray.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Draw the spray
            Spray.Draw(gameTime);

            // Draw yourself!
            float oldrad = mRadius;
            mRadius *= SpriteScaleModifier;

            Vector2 drawPos;
            drawPos.X = Position.X * TheGame.ViewHeight;
            drawPos.Y = Position.Y * TheGame.ViewHeight;
            int radius = (int)(mRadius * TheGame.ViewHeight);

            TheGame.spriteBatch.Begin();
            TheGame.spriteBatch.Draw(
                TapTexture,
                new Rectangle((int)drawPos.X, (int)drawPos.Y, radius * 2, radius * 2),
                null,
                Color.White,
                Utilities.Vec2ToRadians(mDirection),
                new Vector2(SpriteTexture.Width / 2f),
                SpriteEffects.None,
                0);
            TheGame.spriteBatch.End();

            // Restores the collision radius, which was scaled only for drawing.
            mRadius = oldrad;
        }
        private Texture2D TapTexture;

        public BeerSpray Spray;
    }

    /// <summary>
    /// Mug that moves along two content curves. Hits from its own beer type fill it, and any other
    /// type costs a penalty.
    /// </summary>
    public class GOReceiver : NonPlayerObject
    {
        public delegate void MugFullEvent(GameObject mug, GameTime gameTime);

        private Texture2D m_beerFill;
        Curve MotionX;
        Curve MotionY;

        private string CurveNameX;
        private string CurveNameY;

        private float m_fill;

        public event MugFullEvent MugFull;   // Raised when the mug is full

        public GOReceiver(Game game, EBeerType beerType, Vector2 startPos, float rotationSpeed, string curveX, string curveY, MugFullEvent onMugFull) :
            base(game, beerType, startPos, rotationSpeed)
        {
            CurveNameX = curveX;
            CurveNameY = curveY;

            // At construction the handler passed in is the only subscriber.
            MugFull = onMugFull;
        }

        protected override void LoadContent()
        {
            SpriteTexture = Game.Content.Load<Texture2D>("Textures\\SmallBeerMug");
            m_beerFill = Game.Content.Load<Texture2D>("Textures\\SmallBeerMugFill");

            MotionX = Game.Content.Load<Curve>(CurveNameX);
            MotionY = Game.Content.Load<Curve>(CurveNameY);

            mRadius = 0.05f;
        }

        public float FillAmount { get { return m_fill; } }
        public void Fill()  // Called when receiving beer
        {
            // The exact compare works because the fill is clamped to exactly 1.0 below. MugFull is
            // raised once per fill, and only again after Empty.
            if (m_fill == 1.0f) return;  // Don't need to add any more if we're already full
            // With FillAmount 0.25, the fourth hit fills the mug.
            m_fill += TheGame.GameConfiguration.FillAmount;

            if (m_fill >= 1.0f)
            {
                m_fill = 1.0f;

                if (MugFull != null)
                    MugFull(this, TheGame.CurrentTime);
            }
        }

        public void Empty()
        {
            m_fill = 0;
        }

        public override void Update(GameTime gameTime)
        {
            // Update the position with our implementation
            mPosition = Utilities.RemapMotion(TheGame, MotionX, MotionY, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Since this isn't drawn directly by the game, but instead, the game.mScene is drawn
            // we don't call base.Draw
            Vector2 drawPos;
            drawPos.X = Position.X * TheGame.ViewHeight;
            drawPos.Y = Position.Y * TheGame.ViewHeight;
            int radius = (int)(mRadius * TheGame.ViewHeight);

            TheGame.spriteBatch.Begin();
            TheGame.spriteBatch.Draw(
                m_beerFill,
                new Rectangle((int)drawPos.X, (int)drawPos.Y, (int)(radius * 2 * m_fill), radius * 2),
                new Rectangle(0, 0, (int)(m_beerFill.Width * m_fill), m_beerFill.Height),
                BeerType == EBeerType.Dark ? TheGame.GameConfiguration.DarkBeerColor : TheGame.GameConfiguration.LightBeerColor,
                Utilities.Vec2ToRadians(mDirection),
                new Vector2(SpriteTexture.Width / 2f),
                SpriteEffects.None,
                0);
            TheGame.spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Called when the system has hit an item
        /// </summary>
        /// <param name="fluid">The fluid that has been hit with</param>
        /// <param name="spray">The spray that this fluid belongs to</param>
        /// <returns>True, if the particle is to be killed. Return false, if you want to
        /// "pierce" it and have it collide with other items</returns>
        public override bool ReactToFluid(BeerParticle fluid, BeerSpray spray)
        {
            // The particle is consumed either way, so it never passes through a mug.
            if (fluid.BeerType == mBeerType)
            {
                Fill();
            }
            else
            {
                TheGame.PlayingState.TakePenalty();
            }

            return true;
        }
    }
}

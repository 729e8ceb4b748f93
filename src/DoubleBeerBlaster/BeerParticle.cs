/*
 * Models one droplet of sprayed beer. The constructor turns a direction and speed into a velocity,
 * Update moves the droplet by elapsed time and flags it once it leaves the play area, and Draw
 * converts its play-area position to pixels and draws the texture rotated along its flight
 * direction. The class only sets the Evaporated flag and does not remove itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleBeerBlaster
{
    public class BeerParticle : GameComponent
    {
        protected Texture2D	   m_beerParticle;
        public Vector2			Position;
        public Vector2			Velocity;
        public EBeerType		BeerType;
        public bool				Evaporated;
        /// <summary>
        /// Static, so one colour value is shared by every particle; each constructor resets it and
        /// each Draw rebuilds it just before use.
        /// </summary>
        static private Color    FluidColor;

        public float Scale = 1;

        public BeerParticle(Game game, Texture2D texture, Vector2 position, Vector2 direction, float speed, float scale, EBeerType beerType)
            : base(game)
        {
            FluidColor = Color.Red;
            // Normalizing first makes speed alone set the velocity's length, whatever length the
            // caller's direction had.
            direction.Normalize();
            m_beerParticle = texture;
            BeerType = beerType;
            Position = position;
            Velocity = direction*speed;
            Scale = scale;
        }

        public float Radius { get { return 0.01f; } }

        public override void Update(GameTime gameTime)
        {
            // Moves by velocity times the seconds since the last frame. The bounds test then
            // allows a Radius margin, so a particle is flagged only once it is past an edge by
            // that much.
            Position += Velocity*(float)gameTime.ElapsedGameTime.TotalSeconds;

            //range check and destroy if we're off the edge of the screen
            if (Position.X> ((DBBGame) Game).MaxX+Radius ||
                Position.X< ((DBBGame) Game).MinX-Radius ||
                Position.Y> ((DBBGame) Game).MaxY+Radius ||
                Position.Y< ((DBBGame) Game).MinY-Radius)
            {
                Evaporated = true;
            }
        }

        public void Draw(SpriteBatch batch, GameTime gameTime)
        {
            Vector2 drawPosition = Vector2.Zero;
            // Both axes are scaled by TargetHeight, so positions are fractions of the target
            // height rather than pixels.
            drawPosition.X = Position.X*((DBBGame) Game).TargetHeight;
            drawPosition.Y = Position.Y*((DBBGame) Game).TargetHeight;
           
            Utilities.BuildColor(0.3f, (BeerType == EBeerType.Dark)?1.0f:0.0f, 0, 1.0f, ref FluidColor);
            
            batch.Draw(
                      m_beerParticle,
                      drawPosition,
                      null,
                      FluidColor,
                      Utilities.Vec2ToRadians(Velocity), new Vector2(m_beerParticle.Width / 2.0f, m_beerParticle.Height / 2.0f), Scale,
                      SpriteEffects.None, 0);
        }
    }
}

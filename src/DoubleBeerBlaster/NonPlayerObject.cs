/*
 * Adds self-driven motion to GameObject. Update moves the object by its velocity with wall
 * bounces, pushes it out of any other object it overlaps, then turns its facing by RotationSpeed
 * radians per second. Subclasses also reuse ResolveCollisions after their own movement.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleBeerBlaster
{
    public class NonPlayerObject : GameObject
    {
        private float mRotationSpeed;
        Vector2 mVelocity = new Vector2(0.1f, 0.23f);

        public float RotationSpeed
        {
            get { return mRotationSpeed; }
            set { mRotationSpeed = value; }
        }
        public Vector2 Velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; }
        }

        public NonPlayerObject(Game game, EBeerType beerType, Vector2 startPos, float rotationSpeed)
            : base(game, beerType, startPos)
        {
            mDirection = Vector2.Normalize(Vector2.One);
            mRotationSpeed = rotationSpeed;
        }

        private void Bounce(GameTime gameTime)
        {
            // Each axis is checked separately, so hitting a corner reflects both velocity
            // components in the same frame.
            Vector2 newPos = mPosition + (mVelocity)*(float)gameTime.ElapsedGameTime.TotalSeconds;
            if (newPos.X < TheGame.MinX+Radius)
            {
                newPos.X = TheGame.MinX+Radius;
                mVelocity.X = -mVelocity.X;
            }
            if (newPos.X > TheGame.MaxX-Radius)
            {
                newPos.X = TheGame.MaxX-Radius;
                mVelocity.X = -mVelocity.X;
            }
            if (newPos.Y < TheGame.MinY+Radius)
            {
                newPos.Y = TheGame.MinY+Radius;
                mVelocity.Y = -mVelocity.Y;
            }
            if (newPos.Y > TheGame.MaxY-Radius)
            {
                newPos.Y = TheGame.MaxY-Radius;
                mVelocity.Y = -mVelocity.Y;
            }
            mPosition = newPos;
        }


        protected Vector2 ResolveCollisions(Vector2 currentPos)
        {
            // The foreach casts every component to GameObject, so every entry in Game.Components
            // must be one; player objects are skipped.
            foreach (GameObject go in Game.Components)
            {
                if (go != this && !(go is PlayerObject))
                {
                    Vector2 posDiff = currentPos - go.Position;
                    float distance = posDiff.Length();
                    if(distance < (go.Radius + Radius))
                    {
                        posDiff.Normalize();
                        // Pushes out by exactly the overlap: with radii 0.05 and 0.05 at distance
                        // 0.08, the position moves 0.02 along the line between centres. The
                        // velocity is then turned 90 degrees rather than reflected.
                        currentPos += posDiff * ((go.Radius + Radius) - distance);
                        mVelocity = new Vector2(-mVelocity.Y, mVelocity.X);
                    }
                }
            }
            return currentPos;
        }


        public override void Update(GameTime gameTime)
        {
            Bounce(gameTime);

            mPosition = ResolveCollisions(Position);

            // Advances the facing angle by RotationSpeed times the elapsed seconds.
            mDirection = Utilities.RadiansToVec2(
                Utilities.Vec2ToRadians(Direction)+((float)gameTime.ElapsedGameTime.TotalSeconds) * mRotationSpeed);
        }
    }
}

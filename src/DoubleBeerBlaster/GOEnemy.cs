/*
 * Drives an enemy through three phases: it grows in over SpawnTime, chases the player while it
 * absorbs hits of beer, then shrinks away over DeathTime and removes itself from the game. Hits
 * arrive through ReactToFluid, which adds fill, pushes the enemy and may trigger death. The push
 * is stored in FluidForce, and the next Update consumes it and clears it. Timing compares
 * TheGame.CurrentRoundTime with StartTime or StateChangeTime, and both draw methods scale the
 * enemy's size by the same phase progress.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleBeerBlaster
{
    public class GOEnemy : NonPlayerObject
    {
        private enum EnemyState
        {
            SPAWNING,
            ATTACKING,
            DYING
        }

        static public float FluidCapacity = 45.0f;

        static public float Acceleration = 1.0f;
        static public float Damping = 1.0f;
        static public float BeerForce = 20.0f;

        static public float SpawnTime = 1.0f;
        static public float DeathTime = 0.5f;
        /// <summary>
        /// Never given an initial value, so it starts at SPAWNING, the enum's first member.
        /// </summary>
        EnemyState State;

        static public float ExplodeSpeed = 0.4f;
        static public int DeathBonus = 300;

        public bool Active = true;

        private PlayerObject Player;
        private Texture2D FluidTex;

        private float Fluid;
        public float StateChangeTime;
        /// <summary>
        /// Not set in this class; the spawning phase and its grow-in animation are measured from
        /// it.
        /// </summary>
        public float StartTime;
        private float minRadius = 0.02f;
        private float maxRadius = 0.07f;
        private float DrawRadius = 0.1f;

        private static Random random = new Random();

        Vector2 FluidForce;

        public GOEnemy(
            Game game,
            EBeerType beerType, 
            Vector2 startPos, 
            float rotationSpeed, 
            PlayerObject player)
            : base(game, beerType, startPos, rotationSpeed)
        {
            mPosition = Utilities.RemapToGameArea(TheGame, mPosition);
            Player = player;
            mRadius = 0.05f;
            Velocity = Vector2.Zero;
            FluidForce = Vector2.Zero;

            SpriteScaleModifier = 2.0f;
        }

        protected override void LoadContent()
        {
            SpriteTexture = this.TheGame.Content.Load<Texture2D>("Textures\\Enemy");
            FluidTex = this.TheGame.Content.Load<Texture2D>("Textures\\FluidParticle");
        }

        public override void Update(GameTime gameTime)
        {
            // Removal waits until the death animation has had DeathTime seconds to play out.
            if (State == EnemyState.DYING && TheGame.CurrentRoundTime > StateChangeTime + DeathTime)
            {
                this.TheGame.Components.Remove(this);
                this.TheGame.EnemyList.Remove(this);
                return;
            }

            if (State == EnemyState.SPAWNING && TheGame.CurrentRoundTime > StartTime + SpawnTime)
            {
                State = EnemyState.ATTACKING;
            }
            float Time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (State == EnemyState.ATTACKING)
            {
                // Acceleration is applied along the unit vector to the player, so the pull does
                // not grow with distance.
                Vector2 towardPlayer = Player.Position - Position;
                towardPlayer.Normalize();
                Velocity += towardPlayer * Acceleration * Time;
            }
            // While dying, the enemy stays where it died.
            if (State != EnemyState.DYING)
            {
                // FluidForce holds every push that ReactToFluid collected since the last frame. It
                // is cleared after use so each hit pushes only once. Damping then removes a
                // Damping*Time share of the velocity each frame.
                Velocity += FluidForce * Time;
                Velocity -= Velocity * Damping * Time;
                mPosition += Velocity * Time;
                mPosition = ResolveCollisions(Position);
                FluidForce = Vector2.Zero;
            }


        }

        public override void Draw(GameTime gameTime)
        {
            float drawRadius = DrawRadius;
            if (State == EnemyState.SPAWNING)
            {
                // Example: with SpawnTime 1, half a second after StartTime the sprite is drawn at
                // half of DrawRadius.
                drawRadius = ((TheGame.CurrentRoundTime - StartTime) / SpawnTime) * drawRadius;
            }
            else if (State == EnemyState.DYING)
            {
                drawRadius = (1 - ((TheGame.CurrentRoundTime - StateChangeTime) / DeathTime)) * drawRadius;
            }

            Vector2 drawPos;
            drawPos.X = Position.X * TheGame.ViewHeight;
            drawPos.Y = Position.Y * TheGame.ViewHeight;
            int ViewRadius = (int)(drawRadius * TheGame.ViewHeight);
            if (SpriteTexture != null)
            {
                TheGame.spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // With the source blend set to Zero and the destination blend set to SourceColor,
                // the pixels already on screen are multiplied by the sprite's colour, so the
                // sprite darkens whatever lies beneath it.
                TheGame.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                TheGame.GraphicsDevice.RenderState.DestinationBlend = Blend.SourceColor;
                TheGame.GraphicsDevice.RenderState.SourceBlend = Blend.Zero;
            
                TheGame.spriteBatch.Draw(SpriteTexture,
                    new Rectangle((int)drawPos.X, (int)drawPos.Y, ViewRadius * 2, ViewRadius * 2), null,
                    Color.White, Utilities.Vec2ToRadians(mDirection), new Vector2(SpriteTexture.Width / 2.0f),
                    SpriteEffects.None, 0);

                TheGame.spriteBatch.End();
            }
        }

        public override void DrawFluid(GameTime gameTime)
        {
            Vector2 drawPos;
            drawPos.X = Position.X * TheGame.TargetHeight;
            drawPos.Y = Position.Y * TheGame.TargetHeight;
            // Interpolates between minRadius and maxRadius by the fill fraction. For example,
            // Fluid 22.5 of 45 gives 0.5*0.07 + 0.5*0.02 = 0.045.
            float drawRadius = (Fluid / FluidCapacity) * maxRadius + (1 - Fluid / FluidCapacity) * minRadius;
            if (State == EnemyState.SPAWNING)
            {
                drawRadius = ((TheGame.CurrentRoundTime - StartTime) / SpawnTime) * drawRadius;
            }
            else if (State == EnemyState.DYING)
            {
                drawRadius = (1 - ((TheGame.CurrentRoundTime - StateChangeTime) / DeathTime)) * drawRadius;
            }
            int ViewRadius = (int)(drawRadius * TheGame.TargetHeight);
            Color color = mBeerType == EBeerType.Dark ? Color.Red : Color.Yellow;

            // There is no Begin or End here, so the caller must already have the sprite batch
            // open.
            TheGame.spriteBatch.Draw(FluidTex,
                    new Rectangle((int)drawPos.X, (int)drawPos.Y, ViewRadius * 2, ViewRadius * 2), null,
                    color, 0, new Vector2(FluidTex.Width / 2.0f),
                    SpriteEffects.None, 0);
        }

        public override bool ReactToFluid(BeerParticle fluid, BeerSpray spray)
        {
            // Only beer of the enemy's own type fills it; the other type calls the playing state's
            // penalty instead.
            if (fluid.BeerType == mBeerType)
            {
                Fluid += TheGame.GameConfiguration.FillAmount;
            }
            else
            {
                TheGame.PlayingState.TakePenalty();
            }

            // The DYING check keeps later hits on a dying enemy from exploding it again.
            if (State != EnemyState.DYING && Fluid > FluidCapacity)
            {
                // A zero collision radius shrinks every overlap test against this enemy to the
                // other object's radius alone.
                mRadius = 0;
                SpawnParticles(spray);
                StateChangeTime = TheGame.CurrentRoundTime;
                SoundManager.Get().PlayNewSound("Explode");
                // A dark enemy fills the light receiver, and a light enemy fills the dark
                // receiver.
                GOReceiver receiver = mBeerType == EBeerType.Dark ? TheGame.LightReceiver : TheGame.DarkReceiver;
                receiver.Fill();
                State = EnemyState.DYING;
            }

            Vector2 diff = Position - fluid.Position;
            // The push is the separation vector scaled by BeerForce, not a unit vector, so a
            // particle farther from the centre pushes harder.
            FluidForce += diff*BeerForce;

            return true;
        }

        private void SpawnParticles(BeerSpray spray)
        {
            for (int i = 0; i < DeathBonus; i++)
            {
                // Spreads DeathBonus particles of the enemy's own type over a square of half-width
                // DrawRadius around its centre, each with a random direction and ExplodeSpeed.
                Vector2 pos = new Vector2(Position.X + ((float)random.NextDouble()*2-1) * DrawRadius, Position.Y + ((float)random.NextDouble() * 2 - 1) * DrawRadius);
                Vector2 dir = new Vector2((float)(random.NextDouble() * 2 - 1), (float)(random.NextDouble() * 2 - 1));

                spray.Add(pos, dir, mBeerType, ExplodeSpeed);
            }
        }
    }
}

/*
 * Emits and simulates the player's beer stream. Each Update turns a held right thumbstick into a
 * frame-rate independent particle count and spawns slightly jittered particles from the player's
 * position and facing. It then advances every live particle and drops those that evaporated or
 * that a NonPlayerObject among the game's components reacted to. Particles queued through Add join
 * the live list only after the collision pass, so they are first tested the next frame. The
 * component's own Draw does nothing; particles appear only when DrawFluid is called with the
 * game's spriteBatch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using static DoubleBeerBlaster.Utilities;

namespace DoubleBeerBlaster
{
    public class BeerSpray : DrawableGameComponent
    {
        public BeerSpray(Game game, PlayerObject player) : base(game)
        {
            TheGame = (DBBGame)game; 
            m_beerParticles = new List<BeerParticle>();
            particlesToAdd = new List<BeerParticle>();
            m_player = player;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // Rate, speed and size are read from the game configuration here and replace the field
            // defaults, so spawning uses the configured values only after content has loaded.
            this.BeerRate = TheGame.GameConfiguration.BeerRate;
            this.BeerSpeed = TheGame.GameConfiguration.BeerSpeed;
            this.BeerSize = TheGame.GameConfiguration.BeerSize;
            m_beerParticle = this.Game.Content.Load<Texture2D>(@"Textures\FluidParticle");
        }

        protected override void UnloadContent()
        {
        }

        public void Add(Vector2 position, Vector2 direction, EBeerType type, float speed)
        {
            // Queued rather than added to the live list, which Update iterates. The size is fixed
            // at creation as BeerSize scaled by the game's FlowScalar.
            particlesToAdd.Add(new BeerParticle(this.Game, m_beerParticle, position, direction, speed, BeerSize * TheGame.FlowScalar, type));
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Right != Vector2.Zero)
            {
                SoundManager.Get().PlaySound("Spray2");
    
                // Fractional particles carry over between frames. At BeerRate 50 and a 1/60 s
                // frame, 0.833 is added: the first frame spawns 0, the next reaches 1.667, spawns
                // 1 and keeps 0.667.
                m_newParticles += BeerRate * gameTime.ElapsedGameTime.TotalSeconds;

                 for (int i = 0; i < (int)m_newParticles; ++i) 
                 {
                   // Each axis gets a random offset in [-1, 1] divided by 4π, about ±0.08. For a
                   // facing of (1, 0) with offsets 0.05 and -0.08, the sum (1.05, -0.08)
                   // normalizes to roughly (0.997, -0.076), a narrow cone around the aim.
                   float dY = (float)(random.NextDouble() * 2 - 1) / (2.0f * (float)Math.PI * 2.0f);
                   float dX = (float)(random.NextDouble() * 2 - 1) / (2.0f * (float)Math.PI * 2.0f);
                   Vector2 dir = m_player.Direction;
                   dir += new Vector2(dX,dY);
                   dir.Normalize();

                   m_beerParticles.Add(new BeerParticle(this.Game, m_beerParticle, m_player.Position, dir, BeerSpeed, BeerSize * TheGame.FlowScalar, m_player.BeerType)); 
                 }
                // Only the fractional remainder is kept for the next frame.
                m_newParticles = m_newParticles - (int)m_newParticles;
            }
            else
            {
                SoundManager.Get().StopSound("Spray2");
            }

            foreach (BeerParticle p in m_beerParticles)
            {
                p.Update(gameTime);
            }

            // Removals are collected here and applied after the loops, because removing from
            // m_beerParticles inside its foreach would throw.
            List<BeerParticle> deadParticles = new List<BeerParticle>();

            foreach (BeerParticle p in m_beerParticles)
            {
                // Removes if evaporated
                if (p.Evaporated)
                {
                    deadParticles.Add(p);
                    continue;
                }
                foreach (GameComponent c in this.Game.Components)
                {
                    if (c is NonPlayerObject)
                    {
                        NonPlayerObject go = (NonPlayerObject)c;

                        // ReactToFluid runs only when the two circles overlap, because &&
                        // short-circuits, and the particle dies only if it returns true. A
                        // particle touching several objects can be listed more than once; the
                        // later Remove calls find nothing and change nothing.
                        if ((Vector2.Distance(p.Position, go.Position) <= p.Radius + go.Radius) && go.ReactToFluid(p, this))
                        {
                            deadParticles.Add(p);
                        }
                    }
                }
            }

            foreach (BeerParticle p in particlesToAdd)
            {
                m_beerParticles.Add(p);
            }

            particlesToAdd.Clear();

            foreach (BeerParticle p in deadParticles)
            {
                m_beerParticles.Remove(p);
            }
        }

        public override void Draw(GameTime gameTime)
        {
        }

        public void DrawFluid(GameTime gameTime)
        {
            foreach (BeerParticle p in m_beerParticles)
            {
                p.Draw(this.TheGame.spriteBatch, gameTime);
            }
        }
        static private Random random = new Random();
        private int BeerRate = 50;

        private float BeerSpeed = 1.0f;
        private float BeerSize = 1.0f;

        private List<BeerParticle> m_beerParticles;
        private List<BeerParticle> particlesToAdd;
        private Texture2D m_beerParticle;
        private PlayerObject m_player;

        private double m_newParticles;

        private DBBGame TheGame;
    }
}

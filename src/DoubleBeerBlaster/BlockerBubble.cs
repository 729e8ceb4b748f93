/*
 * Animates one bubble that rises through the view, with coordinates measured in view heights, and
 * drifts slightly sideways at random. Once it leaves the top edge, it respawns below the bottom
 * edge. Reset randomizes both the position and the shader's texture offset. Update moves the
 * bubble and scrolls that offset. Draw renders it through the Bubble effect, tinted by its beer
 * type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleBeerBlaster
{
	public class BlockerBubble : NonPlayerObject
	{
		private Effect BubbleEffect;
		private Texture2D BubbleBackgroundTex;//this will look like the beer
		private Texture2D BubbleParticleTex;//this will be what the beer texture is layered over
		private Texture2D BubbleParticleMaskTex;

		public Vector2 BubbleTexturePos;

		public BlockerBubble(Microsoft.Xna.Framework.Game game, EBeerType beerType) : 
			base(game, beerType, Vector2.Zero, 0)
		{
			SpriteScaleModifier = 1.3f;
			Reset();
		}

		public void Reset()
		{
			BubbleTexturePos = new Vector2((float)random.NextDouble(), (float)random.NextDouble());
			// A Y between 1 and 2.5 view heights starts the bubble below the visible area.
			mPosition = new Vector2((float)random.NextDouble(), 1 + (float)random.NextDouble() * 1.5f);
		}

		protected override void LoadContent()
		{
			BubbleBackgroundTex = Game.Content.Load<Texture2D>("HUD\\Bubbles");
			BubbleParticleTex = Game.Content.Load<Texture2D>("Textures\\BubbleOutline");
			BubbleParticleMaskTex = Game.Content.Load<Texture2D>("Textures\\BubbleMask");
			BubbleEffect = Game.Content.Load<Effect>("Effects\\Bubble");
			BubbleEffect.Parameters["BeerTexture"].SetValue(BubbleBackgroundTex);
			BubbleEffect.Parameters["BubbleTextureMask"].SetValue(BubbleParticleMaskTex);

			BubbleEffect.CommitChanges();
			mRadius = .05f;
		}

		public override void Update(GameTime gameTime)
		{
			BubbleTexturePos -= new Vector2(0, .01f);
			
			mPosition.X += (float)Math.Cos(2 * Math.PI * random.NextDouble()) / 5000;
			// Sin over [0, π) is never negative, so Y only decreases and the bubble only rises, by
			// at most 0.001 × BubbleSpeed per update.
			mPosition.Y -= (float)Math.Sin(Math.PI * random.NextDouble()) / 1000 * TheGame.GameConfiguration.BubbleSpeed;

			if (mPosition.Y < -.1)
			{
				Reset();
			}
		}

		public override void Draw(GameTime gameTime)
		{
			float outsideRadius = mRadius;
			// The radius is enlarged for drawing only and restored at the end of Draw, so
			// collision keeps the 0.05 radius. For example, 0.05 × 1.3 = 0.065, which at a
			// 600-pixel view height draws a 78-pixel square.
			mRadius = mRadius * SpriteScaleModifier;

			Vector2 convertedPosition = new Vector2(Position.X * TheGame.ViewHeight, Position.Y * TheGame.ViewHeight);
			int radiusToDraw = (int)(mRadius * TheGame.ViewHeight);

			TheGame.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

			BubbleEffect.Parameters["BubblePosition"].SetValue(BubbleTexturePos);
			BubbleEffect.Begin();
			BubbleEffect.Techniques[0].Passes[0].Begin();
			// Setting the origin at the texture's center centers the sprite on the bubble's
			// position.
			TheGame.spriteBatch.Draw(BubbleParticleTex, new Rectangle((int)convertedPosition.X, (int)convertedPosition.Y, radiusToDraw * 2, radiusToDraw * 2), null, BeerType == EBeerType.Dark ? TheGame.GameConfiguration.DarkBeerColor : TheGame.GameConfiguration.LightBeerColor, 0.0f, new Vector2(BubbleParticleTex.Width / 2f), SpriteEffects.None, 0);
			TheGame.spriteBatch.End();
			BubbleEffect.Techniques[0].Passes[0].End();
			BubbleEffect.End();

			mRadius = outsideRadius;
		}

		static Random random = new Random();
	}
}

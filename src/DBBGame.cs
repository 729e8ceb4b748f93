/*
 * Runs the game: the constructor reads resolution and level XML, builds the player, receivers,
 * enemies and bubbles, and hands control to the title screen state. Each frame, Update and Draw
 * only forward to whichever GameState is current, and that state calls back into UpdateGame and
 * DrawGame, which call the base Game update and draw that process the registered components.
 * DrawGame renders the scene, then DrawFluid pushes the particle sprites through a metablob
 * shader, a two-pass blur between two half-size render targets, and a final specular shader over
 * the captured scene. BeerMug fills in fixed steps and raises an event once it is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml;
using static DoubleBeerBlaster.Utilities;


namespace DoubleBeerBlaster
{
    /// <summary>
    /// Holds the shared state that game states and objects reach through their game reference:
    /// playfield bounds in normalized units, the player and receivers, the enemy list and the
    /// rendering resources.
    /// </summary>
    public class DBBGame : Microsoft.Xna.Framework.Game
    {
        // Resource management
        public DBBConfiguration GameConfiguration = new DBBConfiguration();
        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public PlayerObject Player;
        public GOReceiver DarkReceiver;
        public GOReceiver LightReceiver;
        public GameTime CurrentTime;
        public List<GOEnemy> EnemyList;
        /// <summary>
        /// Filled each frame by Utilities.CheckButtons and passed to the current state;
        /// CurrentPadState exposes the same value to readers outside Update.
        /// </summary>
        PadState mPadState;
        public PadState CurrentPadState { get { return mPadState; } }
        public MenuManager GameMenus = new MenuManager();
        GUIHUD Hud = new GUIHUD();

        EDifficulty mDifficulty;
        public TitleScreenState TitleScreen;
        public InstructionsState InstructionsScreen;
        PlayingGameState mPlayingState;
        public PlayingGameState PlayingState { get { return mPlayingState; } }
        GameState mCurrentGameState;
        /// <summary>
        /// Playfield bounds in view-height units: Y runs from 0 to 1, and X is recomputed in the
        /// constructor from the aspect ratio.
        /// </summary>
        public float MaxX = 1f;
        public float MaxY = 1f;
        public float MinX = 0f;
        public float MinY = 0f;
        /// <summary>
        /// Total game seconds at which the round began; Update subtracts it to get
        /// CurrentRoundTime.
        /// </summary>
        public float RoundStartTime;
        public float CurrentRoundTime;
        /// <summary>
        /// Defaults used when Resolution.xml leaves out an attribute; the target sizes are the
        /// half-size buffers the fluid is rendered into.
        /// </summary>
        public int ViewWidth = 1280;
        public int ViewHeight = 720;
        public int TargetWidth = 640;
        public int TargetHeight = 360;
        public float FlowScalar = 0.5f;
        /// <summary>
        /// Spread used by ComputeGaussian; larger values flatten the blur weights.
        /// </summary>
        private float BlurAmount = 5f;
        private bool FullScreen = false;
        private Effect GaussianBlur;
        private Effect MetaBlobber;
        private Effect MetaBlobSpec;
        private Texture2D ParticleBuffer;
        /// <summary>
        /// Copy of the scene drawn before the fluid, drawn back under the fluid at the end of
        /// DrawFluid.
        /// </summary>
        private ResolveTexture2D BackBuffer;
        /// <summary>
        /// Two half-resolution targets that DrawFluid alternates between, with each pass reading
        /// one and writing the other.
        /// </summary>
        private RenderTarget2D Target1;
        private RenderTarget2D Target2;
        Texture2D BlobLookupTex;
        Texture2D BeerLookupTex;
        Texture2D ReflectionMap;
        /// <summary>
        /// Per-tap texture-coordinate offsets for the two blur passes, built once by
        /// ComputeBlurParameters.
        /// </summary>
        private Vector2[] SampleOffsetHoriz;
        private Vector2[] SampleOffsetVert;
        private Rectangle FullScreenRect;

        public DBBGame()
        {
            // The configuration must exist before LoadLevel, which reads MaxBubbles from it.
            GameConfiguration = GetConfiguration();
            LoadArguments("Content\\Resolution.xml");
            // adjust the view range for non 16:9 aspect ratio screens.
            // define MinX and MinY first
            MinX = 400f / ViewHeight / 2f + MinY;
            MaxX = (float)ViewWidth / (float)ViewHeight - MinX;
            CurrentTime = new GameTime();
            TitleScreen = new TitleScreenState(GameMenus);
            // The playing state is created before LoadLevel because each receiver binds its
            // mug-full event to PlayingState.OnMugFull.
            mPlayingState = new PlayingGameState(this, GameMenus);
            InstructionsScreen = new InstructionsState(GameMenus);
            CurrentGameState = TitleScreen;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Components added by LoadLevel are initialized and loaded later, when base.Initialize
            // runs.
            LoadLevel("Content\\Level.xml");
        }

        protected override void Initialize()
        {
            // The preferred size is applied before base.Initialize, which goes on to call
            // LoadContent, so the back buffer sizes read there match the configured resolution.
            graphics.PreferredBackBufferWidth = ViewWidth;
            graphics.PreferredBackBufferHeight = ViewHeight;
            graphics.IsFullScreen = FullScreen;
            graphics.ApplyChanges();

            SoundManager.Get();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // create Spritebatch for use.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // load the effects
            GaussianBlur = Content.Load<Effect>("Effects\\FluidBlur");
            MetaBlobber = Content.Load<Effect>("Effects\\MetaBlobber");
            MetaBlobSpec = Content.Load<Effect>("Effects\\MetaBlobberSpec");
            // set the presentation parameters for the back buffer and Colors
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            SurfaceFormat format = pp.BackBufferFormat;
            // Targets are half the view size, as set in LoadArguments, so the metablob and blur
            // passes touch a quarter of the pixels. DiscardContents keeps nothing between uses, so
            // each pass clears or fully overwrites its target. Both targets must exist before
            // ComputeBlurParameters, which reads Target1's size.
            Target1 = new RenderTarget2D(GraphicsDevice, TargetWidth, TargetHeight, 1, format, RenderTargetUsage.DiscardContents);
            Target2 = new RenderTarget2D(GraphicsDevice, TargetWidth, TargetHeight, 1, format, RenderTargetUsage.DiscardContents);
            // Same size and format as the back buffer, so ResolveBackBuffer can copy the whole
            // scene into it.
            BackBuffer = new ResolveTexture2D(GraphicsDevice, pp.BackBufferWidth,
                                               pp.BackBufferHeight, 1, format);
            // Load the Lookup textures
            BlobLookupTex = Content.Load<Texture2D>("Textures\\BlobLookup");
            BeerLookupTex = Content.Load<Texture2D>("Textures\\BeerLookup");
            ReflectionMap = Content.Load<Texture2D>("Textures\\ReflectionMap");
            // The lookup textures are bound once here, and DrawFluid never changes them.
            MetaBlobber.Parameters["LookupTex"].SetValue(BlobLookupTex);
            MetaBlobSpec.Parameters["LookupTex"].SetValue(BeerLookupTex);
            MetaBlobSpec.Parameters["ReflectionTex"].SetValue(ReflectionMap);
            // create a rect the size of the screen so we get the full alphablend
            FullScreenRect = new Rectangle(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);
            // call our routine to compute the array of blur parameters
            ComputeBlurParameters();
            GameMenus.LoadContent(Content, GraphicsDevice);
            GameMenus.LoadMenus("Content\\HUD\\MainMenu.xml");
            Hud.Initialize(this);
            Hud.LoadContent(Content);
            TitleScreen.LoadContent(this);
            InstructionsScreen.LoadContent(this);

            SoundManager.Get().LoadMusic("Content\\Audio\\BeerBottlesSong.xml");

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            // ParticleBuffer is only set during DrawFluid, so it is still null if no game frame
            // was drawn.
            if (ParticleBuffer != null) ParticleBuffer.Dispose();
            Target1.Dispose();
            Target2.Dispose();
        }

        protected override void Update(GameTime gameTime)
        {
            // CurrentTime is kept so objects can read the frame time outside Update. With
            // TotalGameTime at 75 s and RoundStartTime at 60, CurrentRoundTime is 15.
            CurrentTime = gameTime;
            CurrentRoundTime = (float)CurrentTime.TotalGameTime.TotalSeconds - RoundStartTime;

            Utilities.CheckButtons(0,ref mPadState);

            SoundManager.Get().Update(gameTime);

            // This override does not call base.Update, so the registered components only update
            // when the current state calls UpdateGame.
            if (CurrentGameState != null)
                CurrentGameState.Update(this, gameTime, mPadState);
        }

        protected override void Draw(GameTime gameTime)
        {
            // As in Update, base.Draw is not called here; components draw only through DrawGame.
            graphics.GraphicsDevice.Clear(Color.Black);
            if (CurrentGameState != null)
                CurrentGameState.Draw(this, gameTime);
        }

        public GameState CurrentGameState
        {
            get { return mCurrentGameState; }
            set { mCurrentGameState = value; }
        }
        public EDifficulty Difficulty
        {
            get { return mDifficulty; }
            set { mDifficulty = value; }
        }

        public void HandleMainMenuSelection(MenuItem item)
        {

        }

        /// <summary>
        /// Updates the HUD, then runs the base Game update, which updates the enabled entries in
        /// Components.
        /// </summary>
        public void UpdateGame(GameTime gameTime)
        {
            Hud.Update(gameTime);
            base.Update(gameTime);
        }
        public void DrawBackground(GameTime gameTime,bool isInGame)
        {
            Hud.DrawBackground(gameTime, isInGame);
        }
        /// <summary>
        /// Order matters: base.Draw puts the scene on the back buffer, DrawFluid captures that
        /// scene and composites the fluid over it, and the HUD goes on top.
        /// </summary>
        public void DrawGame(GameTime gameTime)
        {
            // Draw all object components - meeting, receivers, bottles, fluid and flow effect	
            base.Draw(gameTime);

            // Draw the fluid
            DrawFluid(gameTime);
            // Draw logo and menus
            Hud.Draw(gameTime);
        }
        /// <summary>
        /// Passes over the two half-size targets: particles into Target1, metablob into Target2,
        /// horizontal blur into Target1, vertical blur into Target2, then the captured scene and
        /// the MetaBlobSpec pass over Target2 onto the screen.
        /// </summary>
        private void DrawFluid(GameTime gameTime)
        {
            // This is where all the rendering takes place

            GraphicsDevice.ResolveBackBuffer(BackBuffer);
            // Draws the particle render to texture which confuses the blitting back to the screen later.
            // So draw this part into its own texture for later blitting back to the scene.
            GraphicsDevice.SetRenderTarget(0, Target1);

            // Only the color target is cleared, so the depth and stencil values passed are
            // ignored.
            GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
                   // Additive blending makes overlapping particle sprites sum their brightness
                   // instead of covering each other.
                   spriteBatch.Begin(SpriteBlendMode.Additive);
            // draw all particles
            Player.Spray.DrawFluid(gameTime);

            // Each entry in Components is cast to GameObject here, so only GameObject instances
            // may be added to it.
            foreach (GameObject go in Components)
                go.DrawFluid(gameTime);
            spriteBatch.End();
            // setup render to a new texture
            GraphicsDevice.SetRenderTarget(0, Target2);
            GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            // Use container texture rather than resolve target for use as blur input
            ParticleBuffer = Target1.GetTexture();

            // Draw the metablobbed image to render Target
              spriteBatch.Begin(SpriteBlendMode.None,SpriteSortMode.Deferred,SaveStateMode.None);
              // The effect pass begins after spriteBatch.Begin and ends after spriteBatch.End.
              // Deferred sprites are only submitted at End, so the pass must still be active then
              // for its shader to apply.
              MetaBlobber.Begin();
              MetaBlobber.CurrentTechnique.Passes[0].Begin();

            // Drawn without scaling, because source and destination are both TargetWidth by
            // TargetHeight.
            spriteBatch.Draw(ParticleBuffer, Vector2.Zero, Color.White);
            spriteBatch.End();
                MetaBlobber.CurrentTechnique.Passes[0].End();
                MetaBlobber.End();

            // Can't do blur in the same pass as metablobber, for whatever reason XNA 3.0 doesn't
            // like it, there be dragons...
            GraphicsDevice.SetRenderTarget(0, Target1);

            // Use container texture rather than resolve target for use as blur input
            ParticleBuffer = Target2.GetTexture();

            // Horizontal offsets are set before this pass and vertical ones before the next. Both
            // sets were sized from Target1, which has the same size as Target2.
            GaussianBlur.Parameters["SampleOffsets"].SetValue(SampleOffsetHoriz);
            // Draw Horizontal Blurred image
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                GaussianBlur.Begin();
                GaussianBlur.CurrentTechnique.Passes[0].Begin();

                spriteBatch.Draw(ParticleBuffer, Vector2.Zero, Color.White);
                spriteBatch.End();
                GaussianBlur.CurrentTechnique.Passes[0].End();
                GaussianBlur.End();
           // Switching away from Target1 is what allows its contents to be read with GetTexture
           // just below.
           GraphicsDevice.SetRenderTarget(0, Target2);

            // Use container texture rather than resolve target for use as blur input
            ParticleBuffer = Target1.GetTexture();
            GaussianBlur.Parameters["SampleOffsets"].SetValue(SampleOffsetVert);
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                GaussianBlur.Begin();
                GaussianBlur.CurrentTechnique.Passes[0].Begin();

                spriteBatch.Draw(ParticleBuffer, Vector2.Zero, Color.White);
                spriteBatch.End();
                GaussianBlur.CurrentTechnique.Passes[0].End();
                GaussianBlur.End();

                GraphicsDevice.SetRenderTarget(0, null);
                // The scene captured at the start is drawn back first, so the fluid lands on top
                // of it.
                spriteBatch.Begin();
                //draw game background
                spriteBatch.Draw(BackBuffer, Vector2.Zero, Color.White);
                spriteBatch.End();

                // Vertical Blurred image
                ParticleBuffer = Target2.GetTexture();
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                MetaBlobSpec.Begin();
                MetaBlobSpec.CurrentTechnique.Passes[0].Begin();

                // FullScreenRect stretches the half-size result up to the full back buffer.
                spriteBatch.Draw(ParticleBuffer, FullScreenRect, Color.White);
                spriteBatch.End();
                MetaBlobSpec.CurrentTechnique.Passes[0].End();
                MetaBlobSpec.End();
        }

        // Setup the blur parameters bases on current input texture size
        private void ComputeBlurParameters()
        {
            // The tap count comes from the length of the shader's SampleWeights array. It must be
            // odd, one centre tap plus pairs: 15 gives a centre and 7 pairs at indices 1 to 14,
            // while an even count would write one past the end.
            int sampleCount = (GaussianBlur.Parameters["SampleWeights"].Elements).Count;
            float[] sampleWeights = new float[sampleCount];
            SampleOffsetHoriz = new Vector2[sampleCount];
            SampleOffsetVert = new Vector2[sampleCount];

            // Compute Gaussian weights for the center pixel
            sampleWeights[0] = ComputeGaussian(0);
            SampleOffsetHoriz[0] = Vector2.Zero;
            SampleOffsetVert[0] = Vector2.Zero;

            // Start the Weight Amount
            float totalWeights = sampleWeights[0];

            // Compute and store the other weights
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Both taps of a pair share one weight, one on each side of the centre.
                float weight = ComputeGaussian(i + 1);
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;
                totalWeights += weight * 2;

                // Offsets run 1.5, 3.5, 5.5 texels and so on, converted to texture coordinates; at
                // width 640 the first is 1.5/640 = 0.0023.
                float sampleOffset = i * 2 + 1.5f;
                SampleOffsetHoriz[i * 2 + 1].X = sampleOffset / Target1.Width;
                SampleOffsetHoriz[i * 2 + 1].Y = 0f;
                SampleOffsetVert[i * 2 + 1].X = 0f;
                SampleOffsetVert[i * 2 + 1].Y = sampleOffset / Target1.Height;
                // The second tap of each pair mirrors the first across the centre.
                SampleOffsetHoriz[i * 2 + 2] = -1 * SampleOffsetHoriz[i * 2 + 1];
                SampleOffsetVert[i * 2 + 2] = -1 * SampleOffsetVert[i * 2 + 1];
            }

            // Divide the Weight's by the total sum to normalize
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                // Normalizing makes the weights sum to 1, so the blur keeps overall brightness; it
                // also cancels ComputeGaussian's constant factor.
                sampleWeights[i] /= totalWeights;
            }

            GaussianBlur.Parameters["SampleWeights"].SetValue(sampleWeights);
            // The horizontal offsets are only a starting value, because DrawFluid sets the offsets
            // again before each blur pass.
            GaussianBlur.Parameters["SampleOffsets"].SetValue(SampleOffsetHoriz);

        }

        /// <summary>
        /// With BlurAmount 5 this is exp(-n²/50) times a constant. Relative to the centre, n = 1
        /// gives about 0.98 and n = 7 about 0.38.
        /// </summary>
        private float ComputeGaussian(float n)
        {
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * BlurAmount)) *
                    Math.Exp(-(n * n) / (2 * BlurAmount * BlurAmount)));
        }
        public void LoadArguments(string argsFile)
        {
            // Only the x, y and fullscreen attributes of Resolution elements are read. Missing
            // ones keep their defaults, and malformed numbers or booleans throw from Convert.
            XmlTextReader xtr = new XmlTextReader(argsFile);
            // A null resolver stops the reader from fetching external DTDs or entities.
            xtr.XmlResolver = null;
            using (xtr)
            while (xtr.Read())
            {
                if (xtr.NodeType == XmlNodeType.Element)
                {
                    if (xtr.Name == "Resolution")
                    {
                        while (xtr.MoveToNextAttribute())
                        {
                            if (xtr.Name == "x")
                            {
                                ViewWidth = Convert.ToInt32(xtr.Value);
                                // The fluid targets follow the view at half size, so a width of
                                // 1920 gives 960.
                                TargetWidth = ViewWidth / 2;
                            }
                            else if (xtr.Name == "y")
                            {
                                ViewHeight = Convert.ToInt32(xtr.Value);
                                TargetHeight = ViewHeight / 2;
                            }
                            else if (xtr.Name == "fullscreen")
                            {
                                FullScreen = Convert.ToBoolean(xtr.Value);
                            }
                        }
                    }
                }
            }
        }
        public void LoadLevel(string levelName)
        {
            // The player starts at the normalized centre and is added to Components before any
            // level object.
            Player = new PlayerObject(this, EBeerType.Dark, new Vector2(.5f, .5f));
            Components.Add(Player);
            XmlTextReader xtr = new XmlTextReader(levelName);
            xtr.XmlResolver = null;
            EnemyList = new List<GOEnemy>();
            using (xtr)
            while (xtr.Read())
            {
                if (xtr.NodeType == XmlNodeType.Element)
                {
                    if (xtr.Name == "Receiver")
                    {
                        // Default motion curves, used when the element gives no motionX or
                        // motionY.
                        string motionX = @"Curves\DarkMoveX";
                        string motionY = @"Curves\DarkMoveY";

                        EBeerType kind = EBeerType.Dark;
                        Vector2 pos = Vector2.Zero;
                        float rotationSpeed = 0f;
                        while (xtr.MoveToNextAttribute())
                        {
                            if (xtr.Name == "beerType")
                            {
                                // Any value other than exactly Dark, including a different letter
                                // case, yields a light receiver.
                                kind = xtr.Value == "Dark" ? EBeerType.Dark : EBeerType.Light;
                            }
                            else if (xtr.Name == "motionX")
                            {
                                motionX = xtr.Value;
                            }
                            else if (xtr.Name == "motionY")
                            {
                                motionY = xtr.Value;
                            }
                        }
                        GOReceiver newReceiver = new GOReceiver(this, kind, pos, rotationSpeed, motionX, motionY, new GOReceiver.MugFullEvent(PlayingState.OnMugFull));
                        Components.Add(newReceiver);
                        // A later receiver of the same type replaces the earlier one in
                        // DarkReceiver or LightReceiver, though both stay in Components.
                        if (newReceiver.BeerType == EBeerType.Dark)
                        {
                            DarkReceiver = newReceiver;
                        }
                        else
                        {
                            LightReceiver = newReceiver;
                        }
                    }
                    else if (xtr.Name == "Enemy")
                    {
                        EBeerType kind = EBeerType.Dark;
                        Vector2 pos = Vector2.Zero;
                        float startTime = 0f;
                        while (xtr.MoveToNextAttribute())
                        {
                            if (xtr.Name == "beerType")
                            {
                                kind = xtr.Value == "Dark" ? EBeerType.Dark : EBeerType.Light;
                            }
                            else if (xtr.Name == "startX")
                            {
                                pos.X = Convert.ToSingle(xtr.Value);
                            }
                            else if (xtr.Name == "startY")
                            {
                                pos.Y = Convert.ToSingle(xtr.Value);
                            }
                            else if (xtr.Name == "startTime")
                            {
                                startTime = Convert.ToSingle(xtr.Value);
                            }
                        }

                        // Enemies start inactive and go into EnemyList, not Components, with their
                        // start time stored on them.
                        GOEnemy newEnemy = new GOEnemy(this, kind, pos, 0f, Player);
                        newEnemy.StartTime = startTime;
                        newEnemy.Active = false;
                        EnemyList.Add(newEnemy);
                    }
                }
            }
            // the blocker bubbles, alternating light and dark beer
            for (int i = 0; i < GameConfiguration.MaxBubbles; i++)
                Components.Add(new BlockerBubble(this, i % 2 == 0 ? EBeerType.Light : EBeerType.Dark));
        }

        /// <summary>
        /// Builds the tuning values in code instead of reading a file. MaxBubbles 5 makes
        /// LoadLevel's alternating bubbles light, dark, light, dark, light.
        /// </summary>
        private DBBConfiguration GetConfiguration()
        {
            DBBConfiguration config = new DBBConfiguration();
            config.RoundTime = 60;
            config.ReadyWaitTime = 3;
            config.DrinkTime = 3;
            config.PenaltyAmount = 0.002f;
            // With 0.3 a mug needs four Fill calls: 0.3, 0.6, 0.9, then 1.2 clamped to 1.
            config.FillAmount = 0.3f;
            config.SystemLightBeerColor = "SandyBrown";
            config.SystemDarkBeerColor = "Brown";
            config.MaxBubbles = 5;
            config.BeerRate = 150;
            config.BeerSpeed = 1.0f;
            config.BeerSize = 0.8f;
            config.DarkBeerRotationSpeed = -30f;
            config.LightBeerRotationSpeed = 20f;
            config.DarkBeerOpeningAngle = 45f;
            config.LightBeerOpeningAngle = 45f;
            config.DarkBeerVelocityX = .7f;
            config.DarkBeerVelocityY = .7f;
            config.LightBeerVelocityX = .7f;
            config.LightBeerVelocityY = .7f;
            config.BubbleSpeed = 2.0f;
            return config;
        }
    }


    /// <summary>
    /// A mug whose fill level rises in FillAmount steps and raises MugFull once it reaches 1.
    /// </summary>
    public class BeerMug : NonPlayerObject
    {
        private float mMugOpeningAngle;

        // the picture that represents how much beer is in the mug.
        private Texture2D m_beerFill;
        private float m_fill;

        public float MugOpeningAngle
        {
            get { return mMugOpeningAngle; }
            set { mMugOpeningAngle = value; }
        }

        public delegate void MugFullEvent(GameObject mug,GameTime gameTime);
        public event MugFullEvent MugFull;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnMugFull(GameTime gameTime)
        {
            if(MugFull != null)
                MugFull(this,gameTime);
        }


        public BeerMug(Game game, EBeerType beerType, Vector2 startPos, float rotationSpeed, float mugOpeningAngle, MugFullEvent onMugFull)
            : base(game, beerType, startPos, rotationSpeed)
        {
            mMugOpeningAngle = mugOpeningAngle;
            // Assignment rather than += replaces any existing handler, so the mug has only the one
            // passed in.
            MugFull = onMugFull;
        }

        protected override void LoadContent()
        {
            SpriteTexture = Game.Content.Load<Texture2D>("Textures\\SmallBeerMug");
            m_beerFill = Game.Content.Load<Texture2D>("Textures\\SmallBeerMugFill");
            mRadius = .05f;// hard coded only to make it easier to find it in the code.
        }

        public float FillAmount
        {
            get { return m_fill; }
        }

        public void Fill(GameTime gameTime)
        {
            // A full mug ignores further fills, so MugFull fires once per fill cycle until Empty
            // resets the level.
            if (m_fill == 1.0f) return;

            m_fill += TheGame.GameConfiguration.FillAmount;
            // Overshoot is clamped, so FillAmount and Draw never see a value above 1.
            if (m_fill >= 1.0f)
            {
                m_fill = 1.0f;
                OnMugFull(gameTime);
            }
        }

        public void Empty()
        {
            m_fill = 0f;
        }

        public override void Draw(GameTime gameTime)
        {
            // draw the beer fill at the mug's current location
            Vector2 pixelPos;
            // Both axes scale by ViewHeight because positions are in view-height units, matching
            // MinX and MaxX. At 720 pixels high, the radius of 0.05 becomes 36 pixels.
            pixelPos.X = Position.X * TheGame.ViewHeight;
            pixelPos.Y = Position.Y * TheGame.ViewHeight;

           

            int radius = (int)(mRadius * TheGame.ViewHeight);

            // The fill is cropped from the left: at fill 0.5, the left half of the fill texture is
            // drawn into a destination half the mug's width, tinted by beer type and rotated with
            // the mug's direction.
            TheGame.spriteBatch.Begin();
            // draw semi full amount of beer based on fill amount
            TheGame.spriteBatch.Draw(m_beerFill,
                new Rectangle((int)pixelPos.X,
                              (int)pixelPos.Y,
                              (int)(radius * 2 * m_fill),
                              (int)(radius * 2)),
                new Rectangle(0,
                              0,
                              (int)(m_beerFill.Width * m_fill),
                              m_beerFill.Height),
                              (BeerType == EBeerType.Dark)?TheGame.GameConfiguration.DarkBeerColor:TheGame.GameConfiguration.LightBeerColor, 
                              Utilities.Vec2ToRadians(mDirection),
                              new Vector2(SpriteTexture.Width / 2f),
                              SpriteEffects.None, 
                              0);

            TheGame.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}

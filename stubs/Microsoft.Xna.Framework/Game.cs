// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// It draws with System.Drawing in a Windows Forms window, runs no shaders and plays no sound.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Imitates the XNA game loop. Run initializes and opens a fixed-size window, then on a 10 ms
    /// timer runs as many 1/60 s updates as the clock has fallen behind (capped at half a second),
    /// follows them with one draw and copies the device's back buffer to the window. RunOneFrame
    /// steps once without any window.
    /// </summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class Game : IDisposable
    {
        // XNA's fixed time step: 60 updates a second.
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager GraphicsManager;
        internal bool Initialized;
        Form mWindow;
        TimeSpan mTotal;

        public Game()
        {
            Components = new GameComponentCollection(this);
            Content = new ContentManager();
        }

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return GraphicsManager.GraphicsDevice; } }

        protected virtual void Initialize()
        {
            Initialized = true;
            foreach (GameComponent component in Components.ToArray())
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Every component updates in the order it was added, unlike XNA, which skips components
        /// that are not Enabled and sorts by UpdateOrder.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            // a component may remove itself while it is updated
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Every drawable component draws in collection order, unlike XNA, which skips
            // components that are not Visible and sorts by DrawOrder.
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().ToArray())
                component.Draw(gameTime);
        }

        // Initializes on the first call, then steps the game by one fixed update and draw.
        public void RunOneFrame()
        {
            if (!Initialized)
                Initialize();
            mTotal += Step;
            GameTime gameTime = new GameTime(mTotal, Step);
            Update(gameTime);
            Draw(gameTime);
        }

        public void Run()
        {
            Initialize();
            Bitmap backBuffer = GraphicsDevice.BackBuffer;
            mWindow = new GameWindow();
            mWindow.Text = AppDomain.CurrentDomain.FriendlyName;
            mWindow.ClientSize = backBuffer.Size;
            mWindow.FormBorderStyle = FormBorderStyle.FixedSingle;
            mWindow.KeyPreview = true;
            mWindow.Paint += (sender, e) => e.Graphics.DrawImageUnscaled(GraphicsDevice.BackBuffer, 0, 0);
            mWindow.KeyDown += (sender, e) => Keyboard.Press((Keys)e.KeyCode, true);
            mWindow.KeyUp += (sender, e) => Keyboard.Press((Keys)e.KeyCode, false);

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan behind = TimeSpan.Zero;
            Timer timer = new Timer();
            timer.Interval = 10;
            timer.Tick += (sender, e) =>
            {
                behind += clock.Elapsed;
                clock.Restart();
                if (behind > TimeSpan.FromSeconds(0.5))
                    behind = TimeSpan.FromSeconds(0.5);
                bool updated = false;
                while (behind >= Step && mWindow != null)
                {
                    behind -= Step;
                    mTotal += Step;
                    Update(new GameTime(mTotal, Step));
                    updated = true;
                }
                if (updated && mWindow != null)
                {
                    Draw(new GameTime(mTotal, Step));
                    mWindow.Invalidate();
                }
            };
            timer.Start();
            Application.Run(mWindow);
            timer.Dispose();
            UnloadContent();
        }

        public void Exit()
        {
            Form window = mWindow;
            mWindow = null;
            if (window != null)
                window.Close();
        }

        public void Dispose()
        {
        }

        class GameWindow : Form
        {
            public GameWindow()
            {
                DoubleBuffered = true;
            }
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GameComponentCollection : Collection<GameComponent>
    {
        readonly Game mGame;

        internal GameComponentCollection(Game game)
        {
            mGame = game;
        }

        // as XNA does, a component added after the game has initialized is initialized at once
        protected override void InsertItem(int index, GameComponent item)
        {
            base.InsertItem(index, item);
            if (mGame.Initialized)
                item.Initialize();
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            game.GraphicsManager = this;
            game.Content.Device = GraphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        // ignored: the stand-in always opens a window
        public bool IsFullScreen { get; set; }

        public void ApplyChanges()
        {
            GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}

// Stand-in for XNA 3.0's Game, its components and its graphics device manager
// (Microsoft.Xna.Framework): only the members that Kraken calls. Run() opens a Windows Forms
// window of the back buffer's size and ticks at a fixed 1/60 s: Update, then Draw, then the back
// buffer is shown. Step() runs one such tick without a window, holding the given keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One }

    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            // A second provider for the same type replaces the first here, whereas XNA's
            // AddService throws an ArgumentException.
            services[type] = provider;
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GameWindow
    {
        public string Title { get; set; }

        public Rectangle ClientBounds { get; internal set; }
    }

    public class DrawableGameComponent
    {
        public DrawableGameComponent(Game game)
        {
            Enabled = true;
            Visible = true;
        }

        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public int DrawOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>
    /// A component added once the game is initialized is initialized on Add.
    /// </summary>
    public class GameComponentCollection
    {
        private Game game;
        private List<DrawableGameComponent> items = new List<DrawableGameComponent>();

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        public void Add(DrawableGameComponent component)
        {
            // The same component can be added twice here and then runs twice per tick, whereas
            // XNA's collection throws an ArgumentException on a duplicate.
            items.Add(component);
            if (game.initialized)
            {
                component.Initialize();
            }
        }

        public bool Contains(DrawableGameComponent component)
        {
            return items.Contains(component);
        }

        public void Clear()
        {
            items.Clear();
        }

        internal DrawableGameComponent[] ToArray()
        {
            return items.ToArray();
        }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        private Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            // The device exists as soon as the manager is built, whereas XNA creates it only when
            // Run starts.
            GraphicsDevice = new GraphicsDevice();
            ApplyChanges();
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        /// <summary>
        /// Kept but not acted on: the stand-in always shows a window.
        /// </summary>
        public bool IsFullScreen { get; set; }

        public void ApplyChanges()
        {
            GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
            game.Window.ClientBounds = new Rectangle(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan tick = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal bool initialized;
        private bool exiting;
        private Form form;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection(this);
            Window = new GameWindow();
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GameWindow Window { get; private set; }

        protected virtual void Initialize()
        {
            foreach (DrawableGameComponent component in Components.ToArray())
            {
                component.Initialize();
            }
            initialized = true;
            LoadGraphicsContent(true);
        }

        protected virtual void LoadGraphicsContent(bool loadAllContent) { }

        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.ToArray())
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.ToArray().OrderBy(c => c.DrawOrder))
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }

        public void Exit()
        {
            exiting = true;
            if (form != null)
            {
                form.Close();
            }
        }

        public void Run()
        {
            Initialize();
            form = new Form();
            form.Text = Window.Title;
            form.ClientSize = new System.Drawing.Size(Window.ClientBounds.Width, Window.ClientBounds.Height);
            form.KeyDown += (sender, e) => Keyboard.down.Add((Keys)e.KeyCode);
            form.KeyUp += (sender, e) => Keyboard.released.Add((Keys)e.KeyCode);
            Timer timer = new Timer();
            timer.Interval = (int)tick.TotalMilliseconds;
            timer.Tick += (sender, e) => Tick();
            timer.Start();
            Application.Run(form);
            timer.Stop();
        }

        /// <summary>
        /// Runs one tick with exactly the given keys held, initializing the game first if needed.
        /// </summary>
        public void Step(params Keys[] held)
        {
            Keyboard.down = new List<Keys>(held);
            if (!initialized)
            {
                Initialize();
            }
            Tick();
        }

        private void Tick()
        {
            // Every tick reports a fixed 1/60 s and runs Update once, even when the timer fires
            // late; XNA's default fixed time step runs extra Updates to catch up.
            GameTime gameTime = new GameTime(tick);
            Update(gameTime);
            // Releases are applied only after Update, so a key pressed and let go between two
            // ticks is still seen as held by one Update, unlike XNA, whose keyboard state is read
            // when it is polled.
            Keyboard.down.RemoveAll(Keyboard.released.Contains);
            Keyboard.released.Clear();
            if (exiting)
            {
                return;
            }
            Draw(gameTime);
            if (form != null)
            {
                GraphicsDevice device = ((IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
                using (System.Drawing.Graphics screen = form.CreateGraphics())
                {
                    screen.DrawImageUnscaled(device.backBuffer, 0, 0);
                }
            }
        }

        public void Dispose()
        {
            UnloadGraphicsContent(true);
        }
    }
}

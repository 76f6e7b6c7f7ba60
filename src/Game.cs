using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Kraken
{
    /// <summary>
    /// Only Menu and Playing build new objects in SetState. Controls and Credits just show a
    /// full-screen texture.
    /// </summary>
    public enum GameState { Menu, Playing, GameOver, Credits, Controls }

    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ContentManager content;
        GraphicsDevice device;

        Effect effect;
        int screenWidth, screenHeight;
        Matrix projectionMatrix, viewMatrix;  
          
        Texture2D credits, controlBackground;

        GameState state;
        Keys[] pressedKeys;
        Menu menu;
        Map map;

        SpriteBatch spriteBatch;

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        Cue titleCue;

        public int getWidth()
        {
            return screenWidth;
        }

        public int getHeight()
        {
            return screenHeight;
        }

        public ContentManager getContent()
        {
            return content;
        }

        public GraphicsDevice getDevice()
        {
            return device;
        }

        public Effect getEffect()
        {
            return effect;
        }

        public Matrix getProjectionMatrix()
        {
            return projectionMatrix;
        }

        public Matrix getViewMatrix()
        {
            return viewMatrix;
        }

        public Map GetMap()
        {
            return map;
        }
     
        public Game()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);

            screenWidth = 1024;
            screenHeight = 768;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The audio objects must exist before base.Initialize, because that call leads to
            // LoadGraphicsContent, which calls SetState(Menu) and plays a cue.
            audioEngine = new AudioEngine("Kraken.xgs");

            // Load up the sound and music banks
            waveBank = new WaveBank(audioEngine, "Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Sound Bank.xsb");

            base.Initialize();
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            if (loadAllContent)
            {
                // Everything below runs only on a full load. A device reset with loadAllContent
                // false keeps the existing effect, matrices and textures.
                device = graphics.GraphicsDevice;
                // Set the screen parameters first to check if we are
                // running in full screen mode or not
                graphics.PreferredBackBufferWidth = screenWidth;
                graphics.PreferredBackBufferHeight = screenHeight;
                // The back buffer size and full-screen flag only take effect after ApplyChanges.
                graphics.IsFullScreen = true;
                graphics.ApplyChanges();

                // Set the window title bar text
                Window.Title = "Kraken";
                
                // Create projection and view matrices. These projection settings establish
                // a 45-degree field of view with a near clipping plane of 0.2 and a far
                // clipping plane of 1500.    
                projectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.PiOver4,
                    (float)Window.ClientBounds.Width / Window.ClientBounds.Height,
                    .2f, 1500f);
                // The camera sits 1000 units out on +Z looking at the origin. Together with the
                // far plane of 1500, this keeps the z = 0 play plane well inside the view volume.
                viewMatrix = Matrix.CreateLookAt(
                    new Vector3(0, 0, 1000),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 1, 0));

                // Load up general effects
                effect = content.Load<Effect>(@"Resources/Effects");          
                // The shared effect gets default camera and light values here. The model classes
                // clone it and overwrite these per draw.
                effect.CurrentTechnique = effect.Techniques["Textured"];
                effect.Parameters["xProjection"].SetValue(projectionMatrix);
                effect.Parameters["xView"].SetValue(viewMatrix);
                effect.Parameters["xWorld"].SetValue(Matrix.Identity);
                effect.Parameters["xEnableLighting"].SetValue(true);
                effect.Parameters["xLightDirection"].SetValue(new Vector3(-0.5f, 0.5f, 1));
                effect.Parameters["xAmbient"].SetValue(0.5f);

                // create a sprite batch to draw with which would draw any additional sprites
                spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
                credits = content.Load<Texture2D>(@"Resources/credits screen");
                controlBackground = content.Load<Texture2D>(@"Resources/controls background");

                // Entering the menu last ensures the sprite batch, textures and sound bank all
                // exist before Menu is constructed.
                SetState(GameState.Menu);
            }
        }

        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            if (unloadAllContent)
            {
                content.Unload();
            }
        }

        public void SetState(GameState state)
        {
            switch (state)
            {
                case GameState.Menu:
                    // A fresh Menu is built on every entry, so menu state never carries over
                    // between visits.
                    menu = new Menu(this);
                    // The title cue from an earlier visit stops before a new one starts.
                    if (titleCue != null)
                    {
                        titleCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    titleCue = soundBank.GetCue("Title");
                    titleCue.Play();
                    // Clearing Components removes the particle systems that enemies added during
                    // play, so they stop updating and drawing on the menu.
                    Components.Clear();
                    break;
                case GameState.Playing:
                    // A new Map is created for every game, so no enemies, projectiles or score
                    // survive from a previous run.
                    map = new Map(this);
                    // Always begin the game by emerging
                    map.SetState(MapState.Emerging, LevelState.Level1);
                    titleCue.Stop(AudioStopOptions.AsAuthored);
                    soundBank.PlayCue("P_Intro");
                    break;
            }

            // The state is assigned after the switch, so the constructors above still see the
            // previous state.
            this.state = state;
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            KeyboardState keystate = Keyboard.GetState();

            // accept keyboard input
            Keys[] currentKeys = keystate.GetPressedKeys();

            GamePadState xbState = GamePad.GetState(PlayerIndex.One);

            // on the controls screen and credits screen, not handled individually
            if (state == GameState.Controls || state == GameState.Credits)
            {
                // The B button is polled on every frame, not edge-detected. Once it switches to
                // Menu, this check no longer applies.
                if (xbState.Buttons.B == ButtonState.Pressed)
                {
                    SetState(GameState.Menu);
                }
            }
 
            // keyboard input
            if (pressedKeys != null)
            {
                foreach (Keys k in currentKeys)
                {
                    // determine if is keydown currently
                    bool heldBefore = false;
                    // A key counts as new only if it was not down in the previous frame. This
                    // gives one OnKeyPressed per physical press.
                    foreach (Keys k2 in pressedKeys)
                    {
                        // if this key is down previously, ignore
                        if (k == k2)
                        {
                            heldBefore = true;
                            break;
                        }
                    }
                    if (heldBefore == false)
                    {
                        // if the key is newly pressed do something
                        switch (state)
                        {
                            case GameState.Menu:
                                menu.OnKeyPressed(k);
                                break;
                            case GameState.Playing:
                                map.OnKeyPressed(k);
                                break;
                            case GameState.Controls:
                                // if esc is pressed return to previous menu
                                if (k == Keys.Escape)
                                {
                                    // This assigns the field directly rather than calling
                                    // SetState, so the existing Menu object and title music are
                                    // reused.
                                    state = GameState.Menu;
                                }
                                break;
                            case GameState.Credits:
                                // if esc is pressed return to previous menu
                                if (k == Keys.Escape)
                                {
                                    state = GameState.Menu;
                                }
                                break;
                        }
                    }
                }
            }
            // save the newly pressed keys
            pressedKeys = currentKeys;

            // update current screen
            switch (state)
            {
                case GameState.Menu:
                    menu.Update(gameTime);
                    break;
                case GameState.Playing:
                    map.Update(gameTime);
                    break;             
             }
           

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // call current screen's draw
            switch (state)
            {
                case GameState.Menu:
                    // Controls and Credits need no per-frame update. They are redrawn from static
                    // textures below.
                    menu.Draw();
                    break;
                case GameState.Playing:
                    map.Draw();
                    break;
                case GameState.Controls:
                    // The screen is cleared first so that any area not covered by the texture
                    // shows white.
                    device.Clear(Color.White);

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(controlBackground, new Vector2(0, 0), null, Color.White);
                    spriteBatch.End();
                    break;
                case GameState.Credits:
                    device.Clear(Color.White);
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(credits, new Vector2(0, 0), null, Color.White);
                    spriteBatch.End();
                    break;
            }

            base.Draw(gameTime);
        }
    }
}

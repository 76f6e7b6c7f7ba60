/*
 * Runs the main menu of four buttons (play, credits, controls, exit) laid out diagonally. Each
 * frame Update polls the keyboard and the first gamepad. Up and down move the selection behind a
 * 300 ms repeat guard, and Enter or A acts on the selected item through game.SetState or
 * game.Exit. Update also advances animFrame, which Draw uses to choose one of five frames from the
 * selected button's highlight strip. Escape is handled separately through OnKeyPressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kraken
{
    class Menu
    {
        /// <summary>
        /// The offset is added to the button's screen position to place its highlight.
        /// </summary>
        private struct Button
        {
            public Texture2D buttonSprite;
            public Texture2D highlightSprite;
            public Vector2 offset;
        }

        private Game game;
        private SpriteBatch spriteBatch;
        private SpriteFont buttonFont;

        private Texture2D backgroundSprite;
        private Texture2D krakenSprite;
        private Texture2D krakenTentacleSprite;

        private Button[] menuItems;
        private int selectedItem;

        /// <summary>
        /// Counts 0 to 49, one step per Update. Draw divides it by 10 to pick one of five highlight
        /// frames, so each frame lasts 10 updates.
        /// </summary>
        private int animFrame;
        /// <summary>
        /// Milliseconds left before another move is accepted. Any accepted move attempt sets it to
        /// 300, even at the ends of the list.
        /// </summary>
        private int buttonTimeout;

        public Menu(Game game)
        {
            this.game = game;

            spriteBatch = new SpriteBatch(game.getDevice());
            buttonFont = game.getContent().Load<SpriteFont>("Resources/Button");

            backgroundSprite = game.getContent().Load<Texture2D>("Resources/Background");

            krakenSprite = game.getContent().Load<Texture2D>("Resources/KrakenLogo");
            krakenTentacleSprite = game.getContent().Load<Texture2D>("Resources/KrakenLogoTentacle");

            // The elements are structs, so the fields below are written directly into the array
            // slots.
            menuItems = new Button[4];

            menuItems[0].buttonSprite = game.getContent().Load<Texture2D>("Resources/PlayButton");
            menuItems[0].highlightSprite = game.getContent().Load<Texture2D>("Resources/PlayButtonHighlight");
            menuItems[0].offset = new Vector2(0, 0);

            menuItems[1].buttonSprite = game.getContent().Load<Texture2D>("Resources/CreditsButton");
            menuItems[1].highlightSprite = game.getContent().Load<Texture2D>("Resources/CreditsButtonHighlight");
            menuItems[1].offset = new Vector2(-5, -20);

            menuItems[2].buttonSprite = game.getContent().Load<Texture2D>("Resources/ControlsButton");
            menuItems[2].highlightSprite = game.getContent().Load<Texture2D>("Resources/ControlsButtonHighlight");
            menuItems[2].offset = new Vector2(0, -10);

            menuItems[3].buttonSprite = game.getContent().Load<Texture2D>("Resources/ExitButton");
            menuItems[3].highlightSprite = game.getContent().Load<Texture2D>("Resources/ExitButtonHighlight");
            menuItems[3].offset = new Vector2(-5, -20);

            selectedItem = 0;
            animFrame = 0;
            buttonTimeout = 0;
        }


        /// <summary>
        /// Ignored while the timeout is positive. The selection stops at 0 with no wrap, and the
        /// timeout restarts even when already at the top.
        /// </summary>
        public void MoveUp()
        {
            if (buttonTimeout <= 0)
            {
                if (selectedItem > 0)
                {
                    selectedItem--;
                }

                buttonTimeout = 300;
            }
        }

        /// <summary>
        /// Mirror of MoveUp, stopping at the last index.
        /// </summary>
        public void MoveDown()
        {
            if (buttonTimeout <= 0)
            {
                if (selectedItem < menuItems.Length - 1)
                {
                    selectedItem++;
                }

                buttonTimeout = 300;
            }
        }

        public void OnKeyPressed(Keys key)
        {
            switch (key)
            {
                case Keys.Escape:
                    // Escape quits the whole game from the menu.
                    game.Exit();
                    break;
            }
        }

        public void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PlayerIndex.One);

            // Up is checked before down, and down before confirm, so only one action happens per
            // update. The thumbstick needs more than 0.9 deflection.
            if (pad.ThumbSticks.Left.Y > 0.9 || keys.IsKeyDown(Keys.W) || keys.IsKeyDown(Keys.Up))
            {
                MoveUp();
            }
            else if (pad.ThumbSticks.Left.Y < -0.9 || keys.IsKeyDown(Keys.S) || keys.IsKeyDown(Keys.Down))
            {
                MoveDown();
            }
            else if ((pad.Buttons.A == ButtonState.Pressed) || keys.IsKeyDown(Keys.Enter))
            {
                // Indexes follow the constructor order: 0 starts play, 1 credits, 2 controls, 3
                // exits. Confirm has no timeout guard.
                switch (selectedItem)
                {
                    case 0:
                        game.SetState(GameState.Playing);
                        break;
                    case 1:
                        game.SetState(GameState.Credits);
                        break;
                    case 2:
                        game.SetState(GameState.Controls);
                        break;
                    case 3:
                        game.Exit();
                        break;
                }
            }

            animFrame++;
            // Wraps from 49 back to 0.
            animFrame %= 50;

            if (buttonTimeout > 0)
            {
                // Counts down by the frame's milliseconds only while positive; it can end below
                // zero, which still counts as expired.
                buttonTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        public void Draw()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(backgroundSprite, new Vector2(0, 0), Color.White);

            // Draw Kraken logo
            spriteBatch.Draw(krakenTentacleSprite, new Vector2(25, 25), Color.White);
            spriteBatch.Draw(krakenSprite, new Vector2(25, 60), Color.White);

            for (int i = 0; i < menuItems.Length; i++)
            {
                // Button i is drawn at (120 + 40i, 300 + 100i); for example, i = 3 lands at (240,
                // 600).
                spriteBatch.Draw(menuItems[i].buttonSprite, new Vector2((120 + (i * 40)), (300 + (i * 100))), Color.White);

                if (selectedItem == i)
                {
                    // The highlight texture is a strip of five frames, each Width / 5 wide and 132
                    // high. For animFrame 37 the frame index is 3, and since the expression runs
                    // left to right the source x is (3 * Width) / 5.
                    spriteBatch.Draw(menuItems[i].highlightSprite, new Vector2(((120 + (i * 40)) + menuItems[i].offset.X),
                        ((300 + (i * 100)) + menuItems[i].offset.Y)),
                        new Rectangle((animFrame / 10) * menuItems[i].highlightSprite.Width / 5, 0,
                        menuItems[i].highlightSprite.Width / 5, 132),
                        Color.White);
                }
            }

            spriteBatch.End();
        }
    }
}

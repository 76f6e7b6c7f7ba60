// Stand-in for XNA 3.0's input (Microsoft.Xna.Framework.Input): only the members that Kraken
// calls. The keyboard is the game window's key events (or the keys that Game.Step holds). There is
// no pad here: GamePad.GetState answers with a stand-in pad fed by keys, Q and E for the left and
// right triggers, Space for A, Back for B and Home for Start; its sticks stay at rest.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keys Kraken reads, with the Windows key codes that the window's events carry.
    /// </summary>
    public enum Keys
    {
        Back = 8, Enter = 13, Escape = 27, Space = 32, Home = 36,
        Left = 37, Up = 38, Right = 39, Down = 40,
        A = 65, B = 66, C = 67, D = 68, E = 69, M = 77, N = 78, Q = 81, S = 83, V = 86, W = 87
    }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        private Keys[] pressed;

        internal KeyboardState(Keys[] pressed)
        {
            this.pressed = pressed;
        }

        public Keys[] GetPressedKeys()
        {
            return pressed;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed.Contains(key);
        }
    }

    public static class Keyboard
    {
        internal static List<Keys> down = new List<Keys>();
        /// <summary>
        /// Keys let go since the last tick: they stay down until the game has read them once, so
        /// that a tap shorter than a tick is not lost.
        /// </summary>
        internal static List<Keys> released = new List<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(down.Distinct().ToArray());
        }
    }

    public struct GamePadButtons
    {
        public ButtonState A, B, Start;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left, Right;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = new GamePadState();
            pad.Triggers.Left = keys.IsKeyDown(Keys.Q) ? 1 : 0;
            pad.Triggers.Right = keys.IsKeyDown(Keys.E) ? 1 : 0;
            pad.Buttons.A = keys.IsKeyDown(Keys.Space) ? ButtonState.Pressed : ButtonState.Released;
            pad.Buttons.B = keys.IsKeyDown(Keys.Back) ? ButtonState.Pressed : ButtonState.Released;
            pad.Buttons.Start = keys.IsKeyDown(Keys.Home) ? ButtonState.Pressed : ButtonState.Released;
            return pad;
        }
    }
}

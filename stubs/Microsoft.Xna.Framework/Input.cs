// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// The held keys come from the window (or a test); pad one is a connected gamepad driven by them:
// arrows = left stick, I/J/K/L = right stick, Q/E = left/right trigger, Enter = Start, Backspace = Back.
// Those keys are the pad's, so the keyboard state leaves them out; A, B, X, Y and Escape stay keyboard keys.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    // Windows virtual-key values, so a Windows Forms key code maps straight across
    public enum Keys
    {
        Back = 8,
        Enter = 13,
        Escape = 27,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        A = 65,
        B = 66,
        E = 69,
        I = 73,
        J = 74,
        K = 75,
        L = 76,
        Q = 81,
        X = 88,
        Y = 89
    }

    public enum Buttons { A, B, X, Y, Back, Start }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        internal readonly Keys[] mPressed;

        public KeyboardState(params Keys[] keys)
        {
            mPressed = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return mPressed != null && System.Array.IndexOf(mPressed, key) >= 0;
        }
    }

    public static class Keyboard
    {
        internal static KeyboardState State;
        static readonly HashSet<Keys> Held = new HashSet<Keys>();
        static readonly Keys[] PadKeys = { Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.I, Keys.J, Keys.K, Keys.L, Keys.Q, Keys.E, Keys.Enter, Keys.Back };

        public static KeyboardState GetState()
        {
            return new KeyboardState(System.Array.FindAll(State.mPressed ?? new Keys[0], key => System.Array.IndexOf(PadKeys, key) < 0));
        }

        public static void SetState(KeyboardState state)
        {
            State = state;
        }

        internal static void Press(Keys key, bool down)
        {
            if (down)
                Held.Add(key);
            else
                Held.Remove(key);
            SetState(new KeyboardState(new List<Keys>(Held).ToArray()));
        }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
        public Vector2 Right;
    }

    public struct GamePadTriggers
    {
        public float Left;
        public float Right;
    }

    public struct GamePadDPad
    {
        public ButtonState Up;
        public ButtonState Down;
        public ButtonState Left;
        public ButtonState Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
        public GamePadDPad DPad;
        internal bool Start;
        internal bool Back;

        public bool IsButtonDown(Buttons button)
        {
            return button == Buttons.Start ? Start : button == Buttons.Back && Back;
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState pad = new GamePadState();
            if (playerIndex != PlayerIndex.One)
                return pad;
            KeyboardState keys = Keyboard.State;
            pad.IsConnected = true;
            pad.ThumbSticks.Left = Stick(keys, Keys.Left, Keys.Right, Keys.Up, Keys.Down);
            pad.ThumbSticks.Right = Stick(keys, Keys.J, Keys.L, Keys.I, Keys.K);
            pad.Triggers.Left = keys.IsKeyDown(Keys.Q) ? 1f : 0f;
            pad.Triggers.Right = keys.IsKeyDown(Keys.E) ? 1f : 0f;
            pad.Start = keys.IsKeyDown(Keys.Enter);
            pad.Back = keys.IsKeyDown(Keys.Back);
            return pad;
        }

        // as on a pad, up is positive Y
        static Vector2 Stick(KeyboardState keys, Keys left, Keys right, Keys up, Keys down)
        {
            return new Vector2((keys.IsKeyDown(right) ? 1f : 0f) - (keys.IsKeyDown(left) ? 1f : 0f),
                (keys.IsKeyDown(up) ? 1f : 0f) - (keys.IsKeyDown(down) ? 1f : 0f));
        }
    }
}

/*
 * Static helpers for packing colors, mapping normalized or curve-driven coordinates into the game
 * area, converting between angles and unit vectors, and polling gamepads and keyboard. The input
 * methods compare each poll against a PadState passed by ref, so the caller must keep the same
 * PadState from one call to the next. CheckButtons reports rising edges of buttons.
 * CheckDirections adds fractional cursor motion into fX and fY and turns each whole unit into one
 * step flag per direction.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace DoubleBeerBlaster
{
    public class Utilities
    {
        public static void BuildColor(float red, float green, float blue, float alpha, ref Color dest)
        {
            // Each channel is scaled to 0–255 and truncated, so 0.5 gives 127. The uint then holds
            // alpha in the top byte, red, green, and blue in the low byte; red=1, alpha=1 and the
            // rest 0 gives 0xFFFF0000.
            dest.PackedValue = (uint)((uint)((byte)(red * 255) * 65536) + (byte)(green * 255) * 256 + (byte)(blue * 255) + (byte)(alpha * 255) * 16777216);
        }

        /// <summary>
        /// Uses the specified inputs as x and y lookups on the curve and returns the remapped
        /// point, given by the specified curves
        /// </summary>
        /// <param name="inputX"></param>
        /// <param name="inputY"></param>
        /// <returns></returns>
        public static Vector2 RemapMotion(DBBGame game, Curve inputX, Curve inputY, GameTime gameTime)
        {
            Vector2 result = new Vector2();
            
            // Evaluate the x and y motion curves to find the current position
            // on the curves
            result.X = inputX.Evaluate((float)gameTime.TotalGameTime.TotalSeconds) / 2.0f + 0.5f;
            result.Y = inputY.Evaluate((float) gameTime.TotalGameTime.TotalSeconds) / 2.0f + 0.5f;
         
            // Remap the values to the area
            result.X *= (game.MaxX - game.MinX);
            result.X += game.MinX;
            result.Y *= (game.MaxY - game.MinY);
            result.Y += game.MinY;     

            return result;
        }

        /// <summary>
        /// Remaps from [-1, 1] x [-1, 1] to the game area
        /// </summary>
        /// <param name="game"></param>
        /// <param name="normalized"></param>
        /// <returns></returns>
        public static Vector2 RemapToGameArea(DBBGame game, Vector2 normalized)
        {
            // Uses the same mapping as RemapMotion: (-1, -1) becomes (MinX, MinY) and (0, 0) the
            // center.
            Vector2 result = normalized / 2.0f + Vector2.One * 0.5f;

            result.X = result.X * (game.MaxX - game.MinX) + game.MinX;
            result.Y = result.Y * (game.MaxY - game.MinY) + game.MinY;

            return result;
        }

        /// <summary>
        /// Min is tested first, so when min &gt; max any input below min returns min and every
        /// other input returns max.
        /// </summary>
        public static float Clamp(float input, float min, float max)
        {
            if (input < min) return min;
            if (input > max) return max;
            return input;
        }

        public static float Vec2ToRadians(Vector2 input)
        {
            // Atan2 returns an angle in (-π, π]; for example (0, 1) gives π/2.
            return (float)Math.Atan2(input.Y, input.X);
        }

        public static Vector2 RadiansToVec2(float radians)
        {
            // IEEERemainder brings the angle into [-π, π], and 2π is added when the original angle
            // was negative. For example -π/2 becomes 3π/2, which still gives (0, -1).
            radians = (float)Math.IEEERemainder(radians, (float)Math.PI * 2) + (radians < 0 ? (float)Math.PI * 2 : 0);
            return new Vector2((float)Math.Cos(radians), (float)Math.Sin(radians));
        }

        #region Gamepad
        /// <summary>
        /// The Pressed* fields mark buttons that went down on the latest CheckButtons call, while A
        /// through Start hold the raw held state. Left, Right, Up and Down are the directions seen
        /// on the previous CheckDirections call, fX and fY are the accumulated cursor motion, and
        /// CursorSpeed scales held input.
        /// </summary>
        public struct PadState
        {
            public bool PressedA, PressedB, PressedX, PressedY, PressedBack, PressedStart;
            public bool A, B, X, Y, Back, Start;
            public bool Left, Right, Up, Down;
            public float fX, fY;
            public float CursorSpeed;
            /// <summary>
            /// Buttons are reset to held, so a button already down at reset reports no press until
            /// it is released and pressed again.
            /// </summary>
            public void Reset()
            {
                A = true;
                B = true;
                X = true;
                Y = true;
                Back = true;
                Start = true;
                Left = false;
                Right = false;
                Up = false;
                Down = false;
                fX = 0f;
                fY = 0f;
                CursorSpeed = 0.2f;
            }
        }
        #endregion


        /// <summary>
        /// Player 0 polls all four pads, and 1–4 poll only that pad.
        /// </summary>
        public static void CheckButtons(int Player, ref PadState State)
        {
            // Works on a copy so the old held flags in State stay available for edge detection
            // below.
            PadState PS = State;
            PS.A = PS.B = PS.X = PS.Y = PS.Back = PS.Start = false;

            for (int i = 1; i < 5; i++)
            {
                if (Player == i || Player == 0)
                {
                    if (GamePad.GetState((PlayerIndex)i - 1).IsConnected)
                    {
                        PS.A = PS.A || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.A);
                        PS.B = PS.B || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.B);
                        PS.X = PS.X || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.X);
                        PS.Y = PS.Y || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.Y);
                        PS.Back = PS.Back || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.Back);
                        PS.Start = PS.Start || GamePad.GetState((PlayerIndex)i - 1).IsButtonDown(Buttons.Start);
                    }
                }
            }

            // The keyboard can also supply A, B, X and Y; Back and Start come only from pads.
            PS.A = PS.A || Keyboard.GetState().IsKeyDown(Keys.A);
            PS.B = PS.B || Keyboard.GetState().IsKeyDown(Keys.B);
            PS.X = PS.X || Keyboard.GetState().IsKeyDown(Keys.X);
            PS.Y = PS.Y || Keyboard.GetState().IsKeyDown(Keys.Y);

            // A press is counted only when the button is down now and was not down on the previous
            // call.
            PS.PressedA = PS.A && !State.A;
            PS.PressedB = PS.B && !State.B;
            PS.PressedX = PS.X && !State.X;
            PS.PressedY = PS.Y && !State.Y;
            PS.PressedBack = PS.Back && !State.Back;
            PS.PressedStart = PS.Start && !State.Start;

            State = PS;
        }

        /// <summary>
        /// Like CheckButtons, Player 0 means any of the four pads.
        /// </summary>
        public static void CheckDirections(int Player, out bool Left, out bool Right, out bool Up, out bool Down, ref PadState PreviousState)
        {
            Vector2 Dir = Vector2.Zero;

            for (int i = 1; i < 5 ; i++)
            {
                if (Player != i && Player != 0) continue;
                if (GamePad.GetState((PlayerIndex)i - 1).IsConnected)
                {
                    // A fresh push left (stick below -0.1 or D-pad left) when the previous call
                    // was not moving left forces a full step of -1. Otherwise the stick and D-pad
                    // add motion scaled by CursorSpeed. The right case below mirrors this.
                    if (PreviousState.Left || GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.X >= -0.1f && GamePad.GetState((PlayerIndex)i - 1).DPad.Left != ButtonState.Pressed)
                    {
                        if (PreviousState.Right || GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.X <= 0.1f && GamePad.GetState((PlayerIndex)i - 1).DPad.Right != ButtonState.Pressed)
                        {
                            Dir.X += GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.X * PreviousState.CursorSpeed;
                            Dir.X -= GamePad.GetState((PlayerIndex)i - 1).DPad.Left == ButtonState.Pressed ? PreviousState.CursorSpeed : 0;
                            Dir.X += GamePad.GetState((PlayerIndex)i - 1).DPad.Right == ButtonState.Pressed ? PreviousState.CursorSpeed : 0;
                        }
                        else
                            Dir.X = 1;
                    }
                    else
                        Dir.X = -1;

                    // Stick Y is positive when pushed up but screen Y grows downward, so up gives
                    // negative Dir.Y.
                    if (PreviousState.Up || GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.Y <= 0.1f && GamePad.GetState((PlayerIndex)i - 1).DPad.Up != ButtonState.Pressed)
                    {
                        if (PreviousState.Down || GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.Y >= -0.1f && GamePad.GetState((PlayerIndex)i - 1).DPad.Down != ButtonState.Pressed)
                        {
                            Dir.Y -= GamePad.GetState((PlayerIndex)i - 1).ThumbSticks.Left.Y * PreviousState.CursorSpeed;
                            Dir.Y -= GamePad.GetState((PlayerIndex)i - 1).DPad.Up == ButtonState.Pressed ? PreviousState.CursorSpeed : 0;
                            Dir.Y += GamePad.GetState((PlayerIndex)i - 1).DPad.Down == ButtonState.Pressed ? PreviousState.CursorSpeed : 0;
                        }
                        else
                            Dir.Y = 1;
                    }
                    else
                        Dir.Y = -1;
                }
            }

            // The first frame a key is down forces a full step. While it is held, it adds
            // CursorSpeed per call, so at 0.2 a further step comes about every fifth call.
            if (Keyboard.GetState().IsKeyDown(Keys.Left) && !PreviousState.Left)
                Dir.X = -1;
            else if (Keyboard.GetState().IsKeyDown(Keys.Left))
                Dir.X -= PreviousState.CursorSpeed;

            if (Keyboard.GetState().IsKeyDown(Keys.Right) && !PreviousState.Right)
                Dir.X = 1;
            else if (Keyboard.GetState().IsKeyDown(Keys.Right))
                Dir.X += PreviousState.CursorSpeed;

            if (Keyboard.GetState().IsKeyDown(Keys.Up) && !PreviousState.Up)
                Dir.Y = -1;
            else if (Keyboard.GetState().IsKeyDown(Keys.Up))
                Dir.Y -= PreviousState.CursorSpeed;

            if (Keyboard.GetState().IsKeyDown(Keys.Down) && !PreviousState.Down)
                Dir.Y = 1;
            else if (Keyboard.GetState().IsKeyDown(Keys.Down))
                Dir.Y += PreviousState.CursorSpeed;

            PreviousState.fX += Dir.X;
            PreviousState.fY += Dir.Y;

            // Input near zero clears the leftover fraction, so releasing the control never lets a
            // stale remainder trigger a later step.
            if (Dir.X < 0.01f && Dir.X > -0.01f)
                PreviousState.fX = 0;

            if (Dir.Y < 0.01f && Dir.Y > -0.01f)
                PreviousState.fY = 0;

            Left = false;
            Right = false;
            Up = false;
            Down = false;

            // Each whole unit is consumed, but only one flag is set: fX = 2.3 sets Right and
            // leaves 0.3.
            while(PreviousState.fX >= 1f)
            {
                Right = true;
                PreviousState.fX -= 1f;
            }
            while(PreviousState.fX <= -1f)
            {
                Left = true;
                PreviousState.fX += 1f;
            }
            while(PreviousState.fY <= -1f)
            {
                Up = true;
                PreviousState.fY += 1f;
            }
            while(PreviousState.fY >= 1f)
            {
                Down = true;
                PreviousState.fY -= 1f;
            }
            // These flags record this call's combined direction so the next call can tell a new
            // push from a held one.
            PreviousState.Left = (Dir.X < -0.01f);
            PreviousState.Right = (Dir.X > 0.01f);
            PreviousState.Up = (Dir.Y < -0.01f);
            PreviousState.Down = (Dir.Y > 0.01f);
        }
    }

}

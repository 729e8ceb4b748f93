// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// Vector2, Rectangle, Color and Curve: only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vector2(float value)
            : this(value, value)
        {
        }

        public static Vector2 Zero { get { return new Vector2(0f); } }
        public static Vector2 One { get { return new Vector2(1f); } }
        public static Vector2 UnitX { get { return new Vector2(1f, 0f); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public void Normalize()
        {
            this = this / Length();
        }

        public static Vector2 Normalize(Vector2 value)
        {
            value.Normalize();
            return value;
        }

        public static float Distance(Vector2 value1, Vector2 value2)
        {
            return (value1 - value2).Length();
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return a * s; }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && this == (Vector2)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Right { get { return X + Width; } }
        public int Bottom { get { return Y + Height; } }
    }

    public struct Color
    {
        // packed A-R-G-B from the high byte down
        public uint PackedValue;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            PackedValue = (uint)(a << 24 | r << 16 | g << 8 | b);
        }

        public byte A { get { return (byte)(PackedValue >> 24); } }
        public byte R { get { return (byte)(PackedValue >> 16); } }
        public byte G { get { return (byte)(PackedValue >> 8); } }
        public byte B { get { return (byte)PackedValue; } }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color SandyBrown { get { return new Color(244, 164, 96); } }
        public static Color Brown { get { return new Color(165, 42, 42); } }
    }

    // A curve read from XNA's Curve XML: PreLoop, PostLoop and Keys as groups of
    // position, value, tangent in, tangent out and continuity.
    public class Curve
    {
        class Key
        {
            public float Position, Value, TangentIn, TangentOut;
            public bool Step;
        }

        readonly List<Key> mKeys = new List<Key>();
        bool mCycle;

        internal static Curve FromXml(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            Curve curve = new Curve();
            XmlNode postLoop = document.SelectSingleNode("//PostLoop");
            curve.mCycle = postLoop != null && postLoop.InnerText.Trim() == "Cycle";
            string[] words = document.SelectSingleNode("//Keys").InnerText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 4 < words.Length; i += 5)
            {
                Key key = new Key();
                key.Position = float.Parse(words[i], CultureInfo.InvariantCulture);
                key.Value = float.Parse(words[i + 1], CultureInfo.InvariantCulture);
                key.TangentIn = float.Parse(words[i + 2], CultureInfo.InvariantCulture);
                key.TangentOut = float.Parse(words[i + 3], CultureInfo.InvariantCulture);
                key.Step = words[i + 4] == "Step";
                curve.mKeys.Add(key);
            }
            return curve;
        }

        public float Evaluate(float position)
        {
            // With no keys this throws, where XNA's Curve.Evaluate returns 0.
            Key first = mKeys[0];
            Key last = mKeys[mKeys.Count - 1];
            float length = last.Position - first.Position;
            // Only PostLoop Cycle is honoured, and it wraps positions before the first key as well
            // as after the last; XNA applies PreLoop before the first key and also offers
            // Oscillate, CycleOffset and Linear, which here all hold the end key's value.
            if (mCycle && length > 0)
            {
                float offset = (position - first.Position) % length;
                position = first.Position + (offset < 0 ? offset + length : offset);
            }
            if (position <= first.Position)
                return first.Value;
            if (position >= last.Position)
                return last.Value;
            int k = 1;
            while (mKeys[k].Position < position)
                k++;
            Key a = mKeys[k - 1];
            Key b = mKeys[k];
            if (a.Step)
                return a.Value;
            // cubic Hermite between the two keys
            float t = (position - a.Position) / (b.Position - a.Position);
            float t2 = t * t;
            float t3 = t2 * t;
            return a.Value * (2 * t3 - 3 * t2 + 1) + a.TangentOut * (t3 - 2 * t2 + t)
                + b.Value * (-2 * t3 + 3 * t2) + b.TangentIn * (t3 - t2);
        }
    }
}

// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// Sprites and text are drawn with System.Drawing; blend, sort and save modes are accepted and not emulated,
// and no shader is run: while an effect pass is begun, a sprite is drawn with black left transparent.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }
    public enum RenderTargetUsage { DiscardContents, PreserveContents }
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None, FlipHorizontally, FlipVertically }
    public enum Blend { Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha }

    public class PresentationParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public SurfaceFormat BackBufferFormat;
    }

    public struct Viewport
    {
        public int Width;
        public int Height;
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }

    public class GraphicsDevice
    {
        internal Bitmap BackBuffer;
        internal Bitmap Target;
        internal bool EffectPassBegun;

        internal GraphicsDevice(int width, int height)
        {
            RenderState = new RenderState();
            Resize(width, height);
        }

        internal void Resize(int width, int height)
        {
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Target = BackBuffer;
        }

        public RenderState RenderState { get; private set; }

        public PresentationParameters PresentationParameters
        {
            get
            {
                PresentationParameters pp = new PresentationParameters();
                pp.BackBufferWidth = BackBuffer.Width;
                pp.BackBufferHeight = BackBuffer.Height;
                return pp;
            }
        }

        public Viewport Viewport
        {
            get
            {
                Viewport viewport = new Viewport();
                viewport.Width = Target.Width;
                viewport.Height = Target.Height;
                return viewport;
            }
        }

        public void Clear(Color color)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(Target))
                g.Clear(System.Drawing.Color.FromArgb((int)color.PackedValue));
        }

        /// <summary>
        /// Options, depth and stencil are ignored and only the colour is cleared; this stub has no
        /// depth or stencil buffer, while XNA clears those too when the options ask.
        /// </summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
            Clear(color);
        }

        public void SetRenderTarget(int index, RenderTarget2D renderTarget)
        {
            Target = BackBuffer;
            if (renderTarget != null)
            {
                renderTarget.Texture.Forget();
                Target = renderTarget.Texture.Picture;
            }
        }

        public void ResolveBackBuffer(ResolveTexture2D texture)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(texture.Picture))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.DrawImageUnscaled(BackBuffer, 0, 0);
            }
            texture.Forget();
        }
    }

    public class Texture2D : IDisposable
    {
        internal readonly Bitmap Picture;
        // the picture tinted (and with black left transparent), by colour
        readonly Dictionary<long, Bitmap> mFiltered = new Dictionary<long, Bitmap>();

        internal Texture2D(Bitmap picture)
        {
            Picture = picture;
        }

        public int Width { get { return Picture.Width; } }
        public int Height { get { return Picture.Height; } }

        internal Bitmap Filter(Color tint, bool blackTransparent)
        {
            if (tint.PackedValue == 0xFFFFFFFF && !blackTransparent)
                return Picture;
            long key = tint.PackedValue | (blackTransparent ? 1L << 32 : 0);
            Bitmap result;
            if (!mFiltered.TryGetValue(key, out result))
            {
                result = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
                System.Drawing.Rectangle all = new System.Drawing.Rectangle(0, 0, Picture.Width, Picture.Height);
                BitmapData source = Picture.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int[] pixels = new int[Picture.Width * Picture.Height];
                Marshal.Copy(source.Scan0, pixels, 0, pixels.Length);
                Picture.UnlockBits(source);
                for (int i = 0; i < pixels.Length; i++)
                {
                    uint p = (uint)pixels[i];
                    if (blackTransparent && (p & 0xFFFFFF) == 0)
                        pixels[i] = 0;
                    else
                        pixels[i] = (int)(Multiply(p, tint.PackedValue, 24) | Multiply(p, tint.PackedValue, 16)
                            | Multiply(p, tint.PackedValue, 8) | Multiply(p, tint.PackedValue, 0));
                }
                BitmapData target = result.LockBits(all, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(pixels, 0, target.Scan0, pixels.Length);
                result.UnlockBits(target);
                mFiltered[key] = result;
            }
            return result;
        }

        // the picture is about to change: its filtered copies are out of date
        internal void Forget()
        {
            foreach (Bitmap filtered in mFiltered.Values)
                filtered.Dispose();
            mFiltered.Clear();
        }

        static uint Multiply(uint a, uint b, int shift)
        {
            return (((a >> shift) & 0xFF) * ((b >> shift) & 0xFF) / 255) << shift;
        }

        /// <summary>
        /// Empty in this stub, unlike XNA, where Dispose frees the texture; here neither the bitmap
        /// nor its tinted copies are disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
            : base(new Bitmap(width, height, PixelFormat.Format32bppArgb))
        {
        }
    }

    public class RenderTarget2D
    {
        internal readonly Texture2D Texture;

        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format, RenderTargetUsage usage)
        {
            Texture = new Texture2D(new Bitmap(width, height, PixelFormat.Format32bppArgb));
        }

        public int Width { get { return Texture.Width; } }
        public int Height { get { return Texture.Height; } }

        public Texture2D GetTexture()
        {
            return Texture;
        }

        /// <summary>
        /// Empty here too, where XNA frees the render target.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SpriteFont
    {
        static readonly System.Drawing.Graphics Measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        internal readonly Font Font;

        // XNA's XML font description: FontName and Size
        internal SpriteFont(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            Font = new Font(document.SelectSingleNode("//FontName").InnerText,
                float.Parse(document.SelectSingleNode("//Size").InnerText, System.Globalization.CultureInfo.InvariantCulture));
        }

        public Vector2 MeasureString(string text)
        {
            SizeF size = Measurer.MeasureString(text, Font);
            return new Vector2(size.Width, size.Height);
        }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice mDevice;
        System.Drawing.Graphics mGraphics;
        // only the source rectangle is drawn: under Mono a tiling wrap mode draws the whole texture instead
        static readonly ImageAttributes EdgeClamp = new ImageAttributes();

        static SpriteBatch()
        {
            EdgeClamp.SetWrapMode(WrapMode.Clamp);
        }

        public SpriteBatch(GraphicsDevice device)
        {
            mDevice = device;
        }

        public void Begin()
        {
            mGraphics = System.Drawing.Graphics.FromImage(mDevice.Target);
            mGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            mGraphics.PixelOffsetMode = PixelOffsetMode.Half;
            mGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin();
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            Begin();
        }

        public void End()
        {
            mGraphics.Dispose();
            mGraphics = null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, sourceRectangle, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Effects and layerDepth are ignored, so no sprite is ever flipped and depth changes
        /// nothing, where XNA mirrors the sprite for FlipHorizontally or FlipVertically.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            DrawSprite(texture, position, source, color, rotation, origin, new Vector2(scale));
        }

        /// <summary>
        /// As above, effects and layerDepth are ignored in this overload.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            if (source.Width <= 0 || source.Height <= 0)
                return;
            DrawSprite(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), source, color, rotation, origin,
                new Vector2((float)destinationRectangle.Width / source.Width, (float)destinationRectangle.Height / source.Height));
        }

        // As XNA places a sprite: the origin, in texture pixels, lands on the position, scaled and rotated about it.
        void DrawSprite(Texture2D texture, Vector2 position, Rectangle source, Color color, float rotation, Vector2 origin, Vector2 scale)
        {
            if (source.Width <= 0 || source.Height <= 0 || scale.X <= 0 || scale.Y <= 0)
                return;
            Bitmap picture = texture.Filter(color, mDevice.EffectPassBegun);
            mGraphics.ResetTransform();
            mGraphics.TranslateTransform(position.X, position.Y);
            mGraphics.RotateTransform(rotation * 180f / (float)Math.PI);
            mGraphics.ScaleTransform(scale.X, scale.Y);
            mGraphics.TranslateTransform(-origin.X, -origin.Y);
            mGraphics.DrawImage(picture, new System.Drawing.Rectangle(0, 0, source.Width, source.Height),
                source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, EdgeClamp);
            mGraphics.ResetTransform();
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb((int)color.PackedValue)))
                mGraphics.DrawString(text, spriteFont.Font, brush, position.X, position.Y);
        }
    }

    public class EffectParameter
    {
        internal EffectParameter(int elementCount)
        {
            Elements = new List<EffectParameter>();
            for (int i = 0; i < elementCount; i++)
                Elements.Add(new EffectParameter(0));
        }

        public List<EffectParameter> Elements { get; private set; }

        // shaders are not run, so the values are only taken
        public void SetValue(Texture2D value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Vector2[] value) { }
        public void SetValue(float[] value) { }
    }

    public class EffectPass
    {
        readonly GraphicsDevice mDevice;

        internal EffectPass(GraphicsDevice device)
        {
            mDevice = device;
        }

        public void Begin()
        {
            mDevice.EffectPassBegun = true;
        }

        public void End()
        {
            mDevice.EffectPassBegun = false;
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(GraphicsDevice device)
        {
            Passes = new List<EffectPass> { new EffectPass(device) };
        }

        public List<EffectPass> Passes { get; private set; }
    }

    public class Effect
    {
        public readonly Dictionary<string, EffectParameter> Parameters = new Dictionary<string, EffectParameter>();

        // the parameters, and their array sizes, read from the file's top-level declarations
        internal Effect(GraphicsDevice device, string source)
        {
            // Parameters come from a regex over the effect's source text rather than a compiled
            // effect as in XNA: only lines that start with a type and a name, optionally after
            // uniform and with an array size, and end in a semicolon are found.
            foreach (Match m in Regex.Matches(source, @"^(?:uniform\s+)?\w+\s+(\w+)\s*(?:\[(\d+)\])?\s*;", RegexOptions.Multiline))
                Parameters[m.Groups[1].Value] = new EffectParameter(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
            // Every effect gets exactly one technique with one pass, whatever the file defines,
            // where XNA builds them from the effect's own techniques and passes.
            CurrentTechnique = new EffectTechnique(device);
            Techniques = new List<EffectTechnique> { CurrentTechnique };
        }

        public EffectTechnique CurrentTechnique { get; private set; }
        public List<EffectTechnique> Techniques { get; private set; }

        /// <summary>
        /// Begin, End and CommitChanges do nothing here, where XNA applies the effect's state and
        /// parameters to the device.
        /// </summary>
        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }
    }
}

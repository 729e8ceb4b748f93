// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// Content is read from plain files: .png textures, .spritefont font descriptions, .fx effects and .xml curves.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();
        internal GraphicsDevice Device;

        public string RootDirectory { get; set; }

        // each asset is read once; backslashes are folder separators
        public T Load<T>(string assetName)
        {
            object asset;
            if (!mLoaded.TryGetValue(assetName, out asset))
            {
                string path = Path.Combine(RootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar));
                string extension = typeof(T) == typeof(Texture2D) ? ".png" : typeof(T) == typeof(SpriteFont) ? ".spritefont"
                    : typeof(T) == typeof(Effect) ? ".fx" : ".xml";
                if (!File.Exists(path + extension))
                    throw new FileNotFoundException("Content not found: " + path + extension, path + extension);
                if (typeof(T) == typeof(Texture2D))
                    asset = new Texture2D(new Bitmap(path + extension));
                else if (typeof(T) == typeof(SpriteFont))
                    asset = new SpriteFont(path + extension);
                else if (typeof(T) == typeof(Effect))
                    asset = new Effect(Device, File.ReadAllText(path + extension));
                else
                    asset = Curve.FromXml(path + extension);
                mLoaded[assetName] = asset;
            }
            return (T)asset;
        }
    }
}

// Stand-in for Unity's asset types (the engine is not here): Texture2D read from an XPM2 level map,
// blank Sprite/AudioClip/Material placeholders, TextAsset and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;
        // Row-major from the bottom-left pixel: index y * width + x.
        private readonly Color[] pixels;

        internal Texture2D(int width, int height, Color[] pixels)
        {
            this.width = width;
            this.height = height;
            this.pixels = pixels;
        }

        // Coordinates outside the texture repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        // XPM2: "! XPM2", "width height ncolors charsPerPixel", ncolors lines "<chars> c #RRGGBB",
        // then the rows from top to bottom.
        internal static Texture2D FromXpm(string file)
        {
            string[] lines = File.ReadAllText(file).Replace("\r", "").Split('\n');
            if (lines[0].Trim() != "! XPM2")
            {
                throw new FormatException(file + ": not an XPM2 file");
            }
            string[] head = lines[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int w = int.Parse(head[0]), h = int.Parse(head[1]), n = int.Parse(head[2]), cpp = int.Parse(head[3]);
            var colours = new Dictionary<string, Color>();
            for (int i = 0; i < n; i++)
            {
                string line = lines[2 + i];
                string[] parts = line.Substring(cpp).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string hex = parts[parts.Length - 1].TrimStart('#');
                if (parts[0] != "c" || hex.Length != 6)
                {
                    throw new FormatException(file + ": bad colour line '" + line + "'");
                }
                int rgb = int.Parse(hex, NumberStyles.HexNumber);
                colours[line.Substring(0, cpp)] = new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
            }
            var pixels = new Color[w * h];
            for (int row = 0; row < h; row++)
            {
                string line = lines[2 + n + row];
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    string key = line.Substring(x * cpp, cpp);
                    if (!colours.TryGetValue(key, out Color c))
                    {
                        throw new FormatException(file + ": unknown pixel '" + key + "' in row " + row);
                    }
                    pixels[y * w + x] = c;
                }
            }
            return new Texture2D(w, h, pixels);
        }
    }

    // Blank placeholder: the stand-in draws nothing, a sprite is only its name.
    public class Sprite : Object
    {
    }

    // Silent placeholder clip of one second.
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        internal Material(string name)
        {
            this.name = name;
        }

        // Unity's copy constructor: a new material with the same values.
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        // Nothing reads a float back here.
        public void SetFloat(string name, float value)
        {
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return vectors.TryGetValue(name, out Vector4 v) ? v : new Vector4(0f, 0f, 0f, 0f);
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}

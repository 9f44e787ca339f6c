// Stand-in for Unity's engine: textures with PNG encode/decode, render textures, sprites and WWW downloads, without rendering.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight || x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException("Texture2D.SetPixels: the block or its colors don't fit the texture.");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, _pixels, (y + row) * width + x, blockWidth);
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        /// <summary>
        /// Apply does nothing here, since this stub has no GPU copy to upload to.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// This stub clears the target area to transparent, unlike Unity, which copies pixels from
        /// the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < destY + (int)source.height && y < height; y++)
            {
                for (int x = destX; x < destX + (int)source.width && x < width; x++)
                {
                    SetPixel(x, y, Color.clear);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[y * width + x];
                    builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            }
            return builder.Save(new PngBuilder.SaveOptions());
        }

        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data, (IChunkVisitor)null);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Resize(8, 8);
                for (int i = 0; i < _pixels.Length; i++)
                {
                    _pixels[i] = Color.white;
                }
                return false;
            }
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    _pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }

        private void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        private static byte ToByte(float value) => (byte)Math.Round(Mathf.Clamp01(value) * 255f);
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, and nothing is allocated.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public static class Caching
    {
        public static bool ready => true;
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly Task<byte[]> _download;
        private byte[] _bytes;
        private string _error;
        private bool _done;
        private Texture2D _texture;

        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                _download = _http.GetByteArrayAsync(url);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring("file://".Length)) : url;
            if (File.Exists(path))
            {
                _bytes = File.ReadAllBytes(path);
            }
            else
            {
                _error = "Couldn't open file " + path;
            }
            _done = true;
        }

        public bool isDone
        {
            get
            {
                if (!_done && _download != null && _download.IsCompleted)
                {
                    if (_download.IsCompletedSuccessfully)
                    {
                        _bytes = _download.Result;
                    }
                    else
                    {
                        Exception e = _download.Exception?.GetBaseException();
                        _error = e is HttpRequestException h && h.StatusCode != null ? (int)h.StatusCode + " " + h.StatusCode : e?.Message ?? "Request cancelled";
                    }
                    _done = true;
                }
                return _done;
            }
        }

        public string error => isDone ? _error : null;

        public byte[] bytes => isDone && _bytes != null ? _bytes : new byte[0];

        public Texture2D texture
        {
            get
            {
                if (_texture != null)
                {
                    return _texture;
                }
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                if (isDone)
                {
                    _texture = texture;
                }
                return texture;
            }
        }

        public void Dispose()
        {
        }
    }
}

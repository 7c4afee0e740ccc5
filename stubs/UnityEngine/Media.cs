// Stand-in for the Unity engine's WWW download, Texture2D and Sprite. Not Unity: WWW reads file://
// URLs from disk at once and http(s) URLs with HttpClient; a texture keeps only the size of a PNG it loads.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        public WWW(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // A local file is read at once, so its download is done by the next frame.
                try
                {
                    download = Task.FromResult(File.ReadAllBytes(new Uri(url).LocalPath));
                }
                catch (Exception e)
                {
                    download = Task.FromException<byte[]>(e);
                }
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                download = client.GetByteArrayAsync(url);
            }
            else
            {
                download = Task.FromException<byte[]>(new ArgumentException("<url> malformed"));
            }
        }

        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return download.IsFaulted ? download.Exception.InnerException.Message : null; }
        }

        public byte[] bytes
        {
            get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        public string data
        {
            get { return text; }
        }

        // Takes the size from a PNG header; other data gives the engine's small error texture.
        public void LoadImageIntoTexture(Texture2D tex)
        {
            byte[] b = bytes;
            bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            tex.width = png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8;
            tex.height = png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite { rect = rect };
        }
    }
}

// Stand-in for the Unity engine's WWW download, plain: the request is done at once. A file:// (or
// plain path) address that exists gives a texture; the stand-in decodes no image, so the texture
// has no pixels and size 0 x 0. Any other address gives no texture.
namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (System.IO.File.Exists(path)) texture = new Texture2D(0, 0);
        }

        public Texture2D texture { get; private set; }
    }
}

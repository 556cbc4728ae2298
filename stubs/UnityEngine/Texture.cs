// Stand-in for UnityEngine.Texture: a named image with its size (read from a PNG header, else a blank 64x64).
namespace UnityEngine
{
    public class Texture
    {
        public string name;
        public int width = 64;
        public int height = 64;

        public static Texture FromImage(string name, byte[] data)
        {
            Texture2D texture = new Texture2D(64, 64, TextureFormat.RGBA32, false) { name = name };
            texture.LoadImage(data);
            return texture;
        }
    }
}

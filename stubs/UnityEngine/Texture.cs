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
            Texture texture = new Texture { name = name };
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                texture.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                texture.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return texture;
        }
    }
}

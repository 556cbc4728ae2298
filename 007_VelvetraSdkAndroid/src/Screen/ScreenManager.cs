/*
 * Holds screen width and height as plain integers that callers set and read; ManagerHelper makes a
 * fresh instance on each Initialize call, so earlier values are discarded.
 */
namespace Velvetra.Device.Engine.Screen
{
    public class ScreenManager
    {
        int _width;
        int _height;

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }


    }
}

/*
 * Declares path-based navigation with back and forward history steps.
 */
namespace Velvetra.Device.Engine.Navigation
{
    public interface INavigationManager
    {
        void Navigate(string path);
        void Back();
        void Foward();
    }
}

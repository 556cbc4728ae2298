// Stand-in for UnityEngine.AsyncOperation: the stand-in's operations finish at once.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone
        {
            get { return true; }
        }
    }
}

// Stand-in for UnityEngine.MonoBehaviour: coroutines wait in a list that the host loop resumes once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        private static readonly List<IEnumerator> Coroutines = new List<IEnumerator>();

        public bool useGUILayout = true;

        public void StartCoroutine(IEnumerator routine)
        {
            if (Step(routine))
                Coroutines.Add(routine);
        }

        /// <summary>Advances each coroutine one step, leaving those that wait for a WWW or an operation not done.</summary>
        public static void RunCoroutines()
        {
            foreach (IEnumerator routine in Coroutines.ToArray())
            {
                WWW www = routine.Current as WWW;
                AsyncOperation operation = routine.Current as AsyncOperation;
                if ((www != null && !www.isDone) || (operation != null && !operation.isDone))
                    continue;
                if (!Step(routine))
                    Coroutines.Remove(routine);
            }
        }

        private static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }
    }
}

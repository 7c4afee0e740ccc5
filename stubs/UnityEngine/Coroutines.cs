// Stand-in for the Unity engine's yield instructions and scene loading (UnityEngine.SceneManagement).
// Not Unity: Engine resumes coroutines and loads the registered scenes.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal double due;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    /// <summary>
    /// Offers only isDone. Unity's AsyncOperation derives from YieldInstruction and also has
    /// progress, priority and allowSceneActivation.
    /// </summary>
    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get; internal set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.QueueLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.QueueLoad(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.QueueLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.QueueLoad(sceneBuildIndex);
        }
    }
}

// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): the scenes are the ones the host
// registered (Host.RegisterScene); a load happens at the end of a frame once its activation is allowed.
using System;

namespace UnityEngine
{
    public sealed class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        /// <summary>0.9 while waiting for allowSceneActivation, 1 once the scene is loaded.</summary>
        public float progress { get; internal set; } = 0.9f;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (mode != LoadSceneMode.Single) throw new NotSupportedException("Only single scene loads are supported");
            if (!Engine.scenes.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene " + sceneBuildIndex + " is not registered");
            var op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.pendingLoads.Add(op);
            return op;
        }
    }
}

// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager, Scene, AsyncOperation.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    // A scene load that waits for allowSceneActivation, then happens at the end of a frame.
    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        static UnityAction<Scene, LoadSceneMode> _loaded;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded
        {
            add { _loaded += value; }
            remove { _loaded -= value; }
        }

        internal static void RaiseLoaded(string name)
        {
            // Handlers always get LoadSceneMode.Single, as no additive load exists here.
            foreach (Delegate d in _loaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(new Scene(name), LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers() => _loaded = null;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        // Loads at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.PendingLoad = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.PendingAsync = new AsyncOperation { _scene = sceneName };
            return Engine.PendingAsync;
        }
    }
}

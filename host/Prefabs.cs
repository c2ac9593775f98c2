// The prefabs that scripts load or spawn: registered with EngineHost (Resources.Load) or PoolManager.
using MicroUI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            // The backdrop of modal MicroUIWindows (MicroUIWindow.Awake: Resources.Load("BlockPanel")).
            GameObject blockPanel = Build.NewPrefab("BlockPanel");
            blockPanel.AddComponent<Image>();
            blockPanel.AddComponent<BoxCollider2D>();
            blockPanel.AddComponent<MicroUIBlockPanel>();
            EngineHost.RegisterPrefab("BlockPanel", blockPanel);
        }
    }
}

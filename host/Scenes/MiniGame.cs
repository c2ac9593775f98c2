// Builder of 09MiniGame: the chase board, the player and the killer.
using UnityEngine;

namespace Host
{
    public static class MiniGameScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.MiniGame, Make);
        }

        private static void Make()
        {
            Build.NewCamera();
        }
    }
}

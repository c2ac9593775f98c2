// Builders of 06Loading and 08InGame: the loading screen and the level with its boards, tools and windows.
using UnityEngine;

namespace Host
{
    public static class InGameScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.BoardLoading, Loading);
            EngineHost.RegisterScene(Scenes.InGame, Make);
        }

        private static void Loading()
        {
            Build.NewCamera();
        }

        private static void Make()
        {
            Build.NewCamera();
        }
    }
}

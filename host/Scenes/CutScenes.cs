// Builders of 04CutScene, 11LevelCutScene and 10GameEnding: the story pages and the ending.
using UnityEngine;

namespace Host
{
    public static class CutScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.CutScene, Intro);
            EngineHost.RegisterScene(Scenes.LeveCutScene, LevelCutScene);
            EngineHost.RegisterScene(Scenes.GameEnding, Ending);
        }

        private static void Intro()
        {
            Build.NewCamera();
        }

        private static void LevelCutScene()
        {
            Build.NewCamera();
        }

        private static void Ending()
        {
            Build.NewCamera();
        }
    }
}

// Builder of 07SelectChapter: the chapters, their levels, the case list and the case details.
using UnityEngine;

namespace Host
{
    public static class SelectChapterScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.SelectCase, Make);
        }

        private static void Make()
        {
            Build.NewCamera();
        }
    }
}

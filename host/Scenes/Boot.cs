// Builders of the start-up chain: 00SplashPub, 01SplashDev, 02PreReset, 03Reset.
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Host
{
    public static class BootScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.SplashPub, SplashPub);
            EngineHost.RegisterScene(Scenes.SplashDev, SplashDev);
            EngineHost.RegisterScene(Scenes.PreReset, PreReset);
            EngineHost.RegisterScene(Scenes.Reset, Reset);
        }

        // The first scene also starts the objects that outlive every load (each keeps itself):
        // the playlist with its volume and scene listeners, the full-screen listener and the
        // messenger helper.
        private static void SplashPub()
        {
            Build.NewCamera();
            GameObject audio = Build.NewObject("PlaylistController");
            audio.AddComponent<PlaylistController>();
            audio.AddComponent<CustomAudioEvents>();
            audio.AddComponent<VolumeListener>();
            GameObject fullScreen = Build.NewObject("FullScreenListener");
            fullScreen.AddComponent<FullScreenListener>();
            // Receives FullScreenListener's FullScreenChanged message on the same object.
            fullScreen.AddComponent<FullScreenTrigger>();
            Build.NewObject("MessengerHelper").AddComponent<MessengerHelper>();
            NewSplash(Scenes.SplashDev);
        }

        private static void SplashDev()
        {
            Build.NewCamera();
            NewSplash(Scenes.PreReset);
        }

        private static void PreReset()
        {
            Build.NewCamera();
            Build.NewObject("SceneByPass").AddComponent<SceneByPass>().NextScene = Scenes.Reset;
        }

        private static void Reset()
        {
            Build.NewCamera();
            Build.NewObject("ResetGame").AddComponent<ResetGame>();
        }

        // Splash puts the publisher image (LogoPub) under its own object, so it sits on a canvas.
        private static void NewSplash(string nextScene)
        {
            Transform canvas = Build.NewCanvas("Canvas");
            Build.NewUi("Splash", canvas, 0, 0, Screen.width, Screen.height).AddComponent<Splash>().NextScene = nextScene;
        }
    }
}

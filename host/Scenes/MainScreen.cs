// Builder of 05MainScreen: the profile manager and the screen's own objects (its windows come later).
using DG.Tweening;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class MainScreenScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.MainScreen, Make);
        }

        private static void Make()
        {
            Build.NewCamera();
            Build.NewObject("EventSystem").AddComponent<EventSystem>();
            // Made first: it loads the profiles in Start before anything reads them.
            Build.NewObject("ProfileManager").AddComponent<MicroUIProfileManager>();
            Build.NewObject("WindowManager").AddComponent<MicroUIWindowManager>();

            Transform canvas = Build.NewCanvas("Canvas");
            Build.NewImage("Background", canvas, "main_background", 0, 0, Screen.width, Screen.height);
            Image shine = Build.NewImage("Shine", canvas, "main_shine", 0, 200, 600, 200);
            MainScreenShineEffect shineEffect = shine.gameObject.AddComponent<MainScreenShineEffect>();
            shineEffect.ShineImage = shine;
            shineEffect.Duration = 1.5f;

            Button play = Build.NewButton("PlayButton", canvas, "button_green", Build.Term("Interface/Play"), null, 0, -100);
            MainScreenButton playAction = play.gameObject.AddComponent<MainScreenButton>();
            play.onClick.AddListener(playAction.PlayAction);
            play.transform.Find("Text").gameObject.AddComponent<ButtonVisualAdjustments>();
            Button exit = Build.NewButton("ExitButton", canvas, "button_red", Build.Term("Interface/Exit"), null, 0, -250);
            MainScreenButton exitAction = exit.gameObject.AddComponent<MainScreenButton>();
            exit.onClick.AddListener(exitAction.ExitGameAction);

            // The butterfly on the play button flies its path while the mouse is over its collider.
            GameObject butterfly = Build.NewImage("ButterFly", canvas, "butterfly", 130, -70, 64, 64).gameObject;
            butterfly.AddComponent<Animator>();
            butterfly.AddComponent<DOTweenPath>();
            butterfly.AddComponent<BoxCollider2D>().size = new Vector2(64, 64);
            butterfly.AddComponent<ButterFlyPlayButton>();

            GameObject playerPanel = Build.NewUi("PlayerNamePanel", canvas, -700, 450, 400, 80);
            CanvasGroup playerGroup = playerPanel.AddComponent<CanvasGroup>();
            PlayerNameListener playerName = playerPanel.AddComponent<PlayerNameListener>();
            playerName.MyCanvas = playerGroup;
            playerName.PlayerName = Build.NewText("PlayerName", playerPanel.transform, "", 0, 0, 400, 80);

            Build.NewText("Version", canvas, "", 750, -500, 400, 40).gameObject.AddComponent<CommitVersion>();
        }
    }
}

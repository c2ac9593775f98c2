// The menus of 08InGame: the first level's tutorial and the game-mode window, the pause window with its
// confirmations (its options button opens the options window kept from the main screen), and, in debug
// mode only, the debug level display and forced-level input.
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class InGameMenus
    {
        public static void Make(GameManager gm, LevelLoader loader)
        {
            Transform bar = gm.CanvasInGameUI.transform.Find("SideBar");
            Transform canvas = Build.NewCanvas("CanvasMenus");
            MakeGameMode(gm, canvas, bar);
            MakeEscMenu(canvas);
            if (!GameManager.IsDebug())
            {
                return;
            }
            Build.NewText("LevelDisplayInterno", bar, "", 0, 420).gameObject.AddComponent<DebugOnly>();
            GameObject debug = Build.NewUi("DebugLevel", bar, 0, -480, 300, 60);
            debug.AddComponent<DebugOnly>();
            Build.NewUi("LevelInput", debug.transform, -60, 0, 160, 60).AddComponent<TMP_InputField>();
            NewButton("Load", debug.transform, 100, 0, loader.LevelForceLoad);
        }

        // The tutorial (closed until GameModeSwitcher opens it on the first level) and the stars hint under
        // CanvasFirstLevel; the mode window that the tutorial opens and the side bar's mode button opens again.
        private static void MakeGameMode(GameManager gm, Transform canvas, Transform bar)
        {
            Transform first = Build.NewCanvas("CanvasFirstLevel");
            GameObject tutorial = Build.NewUi("Tutorial", first, 0, 0, Screen.width, Screen.height);
            Build.NewImage("BlackPanel", tutorial.transform, "black_panel");
            GameObject stars = Build.NewUi("TutorialStars", first, 500, 300, 400, 200);
            stars.AddComponent<CanvasGroup>().alpha = 0f;

            MicroUIWindow window = Build.NewWindow("GameModeWindow", canvas, true, 700, 400);
            GameModeSwitcher switcher = window.gameObject.AddComponent<GameModeSwitcher>();
            switcher.CanvasInGameUI = gm.CanvasInGameUI;
            switcher.CanvasTutorial = tutorial.AddComponent<CanvasGroup>();
            switcher.GameManager = gm;
            window.gameObject.AddComponent<GameModeWindow>().CurrentGameMode = Build.NewText("CurrentMode", window.transform, "", 0, 120, 600);
            NewButton("Close", tutorial.transform, 0, -400, switcher.CloseTutorial);
            NewButton("Close", stars.transform, 0, -60, switcher.CloseStarsTutorial);
            NewButton("Easy", window.transform, -150, -80, Set(gm.SetGameMode, false), switcher.GameModeChoosen, Set(window.SetWindowState, false));
            NewButton("Advanced", window.transform, 150, -80, Set(gm.SetGameMode, true), switcher.GameModeChoosen, Set(window.SetWindowState, false));
            NewButton("GameModeButton", bar, 0, -400, Set(window.SetWindowState, true));
            tutorial.SetActive(false);
        }

        // The pause window (Escape) and the pop-ups whose open state it records.
        private static void MakeEscMenu(Transform canvas)
        {
            MicroUIWindow window = Build.NewWindow("EscMenuWindow", canvas, true, 600, 700);
            MicroUIWindowEscMenuAction menu = window.gameObject.AddComponent<MicroUIWindowEscMenuAction>();
            NewButton("Resume", window.transform, 0, 200, Set(window.SetWindowState, false));
            MicroUIWindowOptionsAction options = Object.FindObjectOfType<MicroUIWindowOptionsAction>();
            if (options)
            {
                NewButton("Options", window.transform, 0, 100, Set(menu.SetOptionsOpened, true), Set(options.GetComponent<MicroUIWindow>().SetWindowState, true));
                options.transform.Find("Close").GetComponent<Button>().onClick.AddListener(Set(menu.SetOptionsOpened, false));
            }
            Confirm("Restart", canvas, window, 0, menu.SetRestartConfirmOpened, menu.Restart);
            Confirm("MainMenu", canvas, window, -100, menu.SetExitConfirmOpened, menu.BackMainMenu);
        }

        // A pause-window button that opens its confirmation; Yes acts, No closes it; both record its state.
        private static void Confirm(string name, Transform canvas, MicroUIWindow menu, float y, UnityAction<bool> record, UnityAction yes)
        {
            MicroUIWindow confirm = Build.NewWindow(name + "Confirm", canvas, true, 500, 300);
            NewButton(name, menu.transform, 0, y, Set(record, true), Set(confirm.SetWindowState, true));
            NewButton("Yes", confirm.transform, -120, -80, yes);
            NewButton("No", confirm.transform, 120, -80, Set(record, false), Set(confirm.SetWindowState, false));
        }

        private static Button NewButton(string name, Transform parent, float x, float y, params UnityAction[] calls)
        {
            Button button = Build.NewButton(name, parent, "button_" + name.ToLower(), null, null, x, y);
            foreach (UnityAction call in calls)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        private static UnityAction Set(UnityAction<bool> target, bool value)
        {
            return new Build.Call<bool>(target, value).Invoke;
        }
    }
}

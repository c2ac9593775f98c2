// Builder of 07SelectChapter: the chapters, their levels, the case list and the case details.
using DarkTonic.MasterAudio;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static class SelectChapterScene
    {
        public static void Register()
        {
            // Unsubscribing before subscribing leaves exactly one OnLoaded handler, even if
            // Register runs more than once.
            EngineHost.RegisterScene(Scenes.SelectCase, Make);
            SceneManager.sceneLoaded -= OnLoaded;
            SceneManager.sceneLoaded += OnLoaded;
        }

        // The scene's event that builds the case list.
        private static void OnLoaded(Scene scene, LoadSceneMode mode)
        {
            // sceneLoaded fires for every scene, so anything other than the case-select scene is
            // ignored.
            if (scene.name != Scenes.SelectCase)
            {
                return;
            }
            CaseListWrapper list = Object.FindObjectOfType<CaseListWrapper>();
            // FindObjectOfType returns null when no wrapper exists, and then nothing is built.
            if (list != null)
            {
                list.CreateCasesObjects();
            }
        }

        private static void Make()
        {
            Build.NewCamera();
            // A root of its own: it keeps itself across loads.
            Build.NewObject("ChapterManager").AddComponent<ChapterManager>();
            Transform canvas = Build.NewCanvas("Canvas");
            // The header text starts empty.
            Build.NewText("HeaderText", canvas, "", 0, 480, 800, 80);
            MakeChapters(canvas);
            MakeLevels(canvas);

            Button back = Build.NewButton("MainScreenBackButton", canvas, "button_back", null, null, -850, 480, 120, 80);
            // The MainScreenBackButton is created inline. Make later gets it back with
            // GetComponent so the case details' back button can call its EnableMe.
            back.onClick.AddListener(back.gameObject.AddComponent<MainScreenBackButton>().BacktoMainScreen);
            MakeReopenWindow(canvas);
            // Made before the case details: its Start reads the level feedback first.
            CaseListWrapper list = MakeCaseList(canvas);
            MakeCaseDetails(canvas, list, back.GetComponent<MainScreenBackButton>());
        }

        private static void MakeChapters(Transform canvas)
        {
            GameObject wrapper = Build.NewUi("ChapterWrapper", canvas, 0, 0, 1200, 800);
            wrapper.AddComponent<CanvasGroup>();
            wrapper.AddComponent<GridLayoutGroup>();
            for (int n = 1; n <= ChapterManager.TotalChapters; n++)
            {
                // Chapter buttons are laid out four to a row: x = (n − 1) % 4 · 300 − 450 gives
                // −450, −150, 150 or 450, and y drops 260 per row from 300. For example, n = 6
                // gives (−150, 40).
                Button button = Build.NewButton("Chapter_" + n, wrapper.transform, "chapter_" + n, null, null, (n - 1) % 4 * 300 - 450, 300 - (n - 1) / 4 * 260, 280, 240);
                LevelChapter chapter = button.gameObject.AddComponent<LevelChapter>();
                chapter.ChapterNumber = n;
                button.onClick.AddListener(chapter.ClickAction);
                // The curtain covers the whole 280×240 button.
                GameObject curtain = Build.NewImage("Curtain", button.transform, "curtain", 0, 0, 280, 240).gameObject;
                curtain.AddComponent<Animator>();
                curtain.AddComponent<AudioSource>();
                chapter.Particles = Build.NewUi("Particles", button.transform);
                chapter.Particles.AddComponent<ParticleSystem>();
            }
        }

        private static void MakeLevels(Transform canvas)
        {
            GameObject wrapper = Build.NewUi("LevelWrapper", canvas, 0, 0, 1400, 800);
            wrapper.AddComponent<CanvasGroup>();
            LevelChapterManager manager = wrapper.AddComponent<LevelChapterManager>();
            // The thumb map is created at runtime and holds 120 sprites named "1" to "120".
            manager.ThumbMap = ScriptableObject.CreateInstance<ThumbMapScriptableObject>();
            manager.ThumbMap.LevelThumbs = new Sprite[120];
            for (int i = 0; i < 120; i++)
            {
                manager.ThumbMap.LevelThumbs[i] = Build.NewSprite((i + 1).ToString());
            }
            manager.BackButton = Build.NewButton("ChapterBackButton", wrapper.transform, "button_back", null, null, -650, 350, 120, 80);
            manager.BackButton.onClick.AddListener(manager.CloseChapterLevels);
            // One slot per level, across all chapters.
            manager.Items = new LevelChapterItem[ChapterManager.TotalChaptersLevels];
            for (int i = 0; i < manager.Items.Length; i++)
            {
                manager.Items[i] = MakeLevelItem(wrapper.transform, i);
            }
        }

        // A level slot with the children LevelChapterItem finds by path.
        private static LevelChapterItem MakeLevelItem(Transform parent, int i)
        {
            // Slot x = i % 5 · 260 − 520 runs −520 to 520, and y is 150 for the first five slots
            // and −150 for the rest; for example, i = 7 gives (0, −150).
            Button button = Build.NewButton("Level" + (i + 1), parent, "level_frame", null, null, i % 5 * 260 - 520, i < 5 ? 150 : -150, 240, 240);
            Transform t = button.transform;
            LevelChapterItem item = button.gameObject.AddComponent<LevelChapterItem>();
            button.onClick.AddListener(item.ClickAction);
            EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
            // Hover in and out reach the item through an EventTrigger rather than the Button.
            Build.On(trigger, EventTriggerType.PointerEnter, item.MouseOverAction);
            Build.On(trigger, EventTriggerType.PointerExit, item.MouseOutAction);
            Transform curtains = Build.NewUi("Curtains", t).transform;
            Build.NewImage("LeftCurtain", curtains, "curtain_left", -60, 0, 120, 240);
            Build.NewImage("RightCurtain", curtains, "curtain_right", 60, 0, 120, 240);
            Transform play = Build.NewImage("Play", t, "play").transform;
            // The additive play glow starts fully transparent.
            Build.NewImage("PlayBtnAdditive", play, "play_additive").color = new Color(1, 1, 1, 0);
            GameObject particles = Build.NewUi("Particles", t);
            particles.AddComponent<ParticleSystem>();
            // The particles start inactive.
            particles.SetActive(false);
            // Played groups the thumb, the level info and the three stars. The stars sit 60 apart
            // at y −100.
            Transform played = Build.NewUi("Played", t, 0, 0, 240, 240).transform;
            Transform thumb = Build.NewImage("Thumb", played, "thumb", 0, 0, 200, 200).transform;
            Transform info = Build.NewUi("InfoLevel", thumb, 0, 0, 200, 200).transform;
            item.LevelName = Build.NewText("LevelName", info, "", 0, 40);
            item.BestTime = Build.NewText("BestTime", info, "", 0, -40);
            item.Star1 = Build.NewImage("Star1", played, "star", -60, -100, 40, 40).gameObject;
            item.Star2 = Build.NewImage("Star2", played, "star", 0, -100, 40, 40).gameObject;
            item.Star3 = Build.NewImage("Star3", played, "star", 60, -100, 40, 40).gameObject;
            item.LevelDisplay = Build.NewText("LevelDisplay", t, "", 0, 100);
            return item;
        }

        private static void MakeReopenWindow(Transform canvas)
        {
            MicroUIWindow window = Build.NewWindow("ReopenCaseWindow", canvas, true, 600, 300);
            ReopenCaseWindow reopen = window.gameObject.AddComponent<ReopenCaseWindow>();
            // The scene file's call of SetWindowState(false), on both buttons.
            UnityAction close = new Build.Call<bool>(window.SetWindowState, false).Invoke;
            // Confirm runs ReopenCaseAction and then closes the window; Cancel only closes it.
            Build.NewButton("ConfirmButton", window.transform, "button_green", null, reopen.ReopenCaseAction, -120, -100).onClick.AddListener(close);
            Build.NewButton("CancelButton", window.transform, "button_red", null, close, 120, -100);
        }

        // The scrolling list and its one case template; the wrapper copies it for every case.
        private static CaseListWrapper MakeCaseList(Transform canvas)
        {
            GameObject go = Build.NewUi("CaseList", canvas, 0, -300, 1200, 400);
            ScrollRectNoDrag scroll = go.AddComponent<ScrollRectNoDrag>();
            go.AddComponent<ScrollSnap>();
            CaseListWrapper wrapper = go.AddComponent<CaseListWrapper>();
            scroll.content = Build.NewUi("List", go.transform, 0, 0, 1200, 400).GetComponent<RectTransform>();
            // The template sits at (−450, 0) inside List, the content the ScrollRectNoDrag moves.
            Image image = Build.NewImage("CaseTemplate", scroll.content, "case", -450, 0, 260, 360);
            image.gameObject.AddComponent<Button>();
            image.gameObject.AddComponent<EventSounds>();
            SelectionItemCase item = image.gameObject.AddComponent<SelectionItemCase>();
            item.CaseName = Build.NewLegacyText("CaseName", image.transform, 0, 140);
            // The progress bar and progress text are children of Open, so Open carries them with
            // it.
            item.Open = RectOf(Build.NewUi("Open", image.transform).transform);
            item.CaseProgress = Build.NewImage("Progress", item.Open, "progress", 0, -100, 200, 20);
            item.CaseProgressText = Build.NewLegacyText("ProgressText", item.Open, 0, -140);
            item.Unavailable = RectOf(Build.NewImage("Unavailable", image.transform, "case_unavailable"));
            item.Solved = RectOf(Build.NewImage("Solved", image.transform, "case_solved"));
            return wrapper;
        }

        private static void MakeCaseDetails(Transform canvas, CaseListWrapper list, MainScreenBackButton mainBack)
        {
            Transform wrapper = Build.NewUi("CaseDetailsWrapper", canvas, 0, 0, 0, 0).transform;
            GameObject book = Build.NewImage("NoteBook", wrapper, "notebook", 0, 0, 1400, 900).gameObject;
            // The case list keeps the notebook's rect.
            list.NoteBook = book.GetComponent<RectTransform>();
            Transform t = book.transform;
            Text title = Build.NewLegacyText("Title", t, -300, 350);
            Text description = Build.NewLegacyText("Description", t, -300, 100);
            Image avatar = Build.NewImage("Avatar", t, "avatar", 300, 250);
            RectTransform stamp = RectOf(Build.NewImage("SolvedStamp", t, "stamp", 300, 0));

            // Back runs the list's CloseCaseDetails, then re-enables the main-screen back button
            // through EnableMe.
            Button back = Build.NewButton("BackButton", t, "button_back", null, list.CloseCaseDetails, -600, 380, 120, 80);
            back.onClick.AddListener(mainBack.EnableMe);
            Button play = Build.NewButton("PlayButton", t, "button_green", null, list.PlaySelectedChapter, 500, -380);
            // The play button starts inactive.
            play.gameObject.SetActive(false);
            // The mini-game button gets its listener only once CaseDetails exists, further down.
            Button miniGame = Build.NewButton("MiniGameButton", t, "button_minigame", null, null, 250, -380);
            Text selectTitle = Build.NewLegacyText("LevelSelectTitle", t, 500, -300);
            Text selectDisplay = Build.NewLegacyText("LevelSelectDisplay", t, 500, -330);

            // A single best-time tooltip is shared by every footprint, and it starts fully
            // transparent.
            GameObject tooltip = Build.NewUi("BestTimeTooltip", t, 0, 0, 120, 40);
            tooltip.AddComponent<CanvasGroup>().alpha = 0;
            LevelRecordBestTime bestTime = tooltip.AddComponent<LevelRecordBestTime>();
            bestTime.Record = Build.NewLegacyText("Record", tooltip.transform);

            int count = ChapterManager.TotalChaptersLevels;
            var feet = new Image[count];
            var footprints = new FootprintLevel[count];
            var replays = new ReplayLevelButton[count];
            for (int i = 0; i < count; i++)
            {
                // LevelRecordBestTime reads the level index from the name "Foot" + N.
                feet[i] = Build.NewImage("Foot" + (i + 1), t, "footprint", i * 120 - 540, -200, 80, 80);
                GameObject foot = feet[i].gameObject;
                footprints[i] = foot.AddComponent<FootprintLevel>();
                foot.AddComponent<EventSounds>();
                replays[i] = foot.AddComponent<ReplayLevelButton>();
                // Each footprint's hover image starts fully transparent.
                replays[i].OverEffect = RectOf(Build.NewImage("Over", foot.transform, "footprint_over"));
                replays[i].OverEffect.gameObject.AddComponent<CanvasGroup>().alpha = 0;
                replays[i].LevelSelectTitle = selectTitle;
                replays[i].LevelSelectDisplay = selectDisplay;
                replays[i].onClick.AddListener(replays[i].SelectThis);
                EventTrigger trigger = foot.AddComponent<EventTrigger>();
                // Each pointer event has two listeners: entering shows the tooltip and marks the
                // footprint hovered, and leaving undoes both.
                Build.On(trigger, EventTriggerType.PointerEnter, bestTime.Display);
                Build.On(trigger, EventTriggerType.PointerEnter, replays[i].SetMouseOver);
                Build.On(trigger, EventTriggerType.PointerExit, bestTime.Hide);
                Build.On(trigger, EventTriggerType.PointerExit, replays[i].SetMouseExit);
            }

            // The feedback dialog's typewriter is made before CaseDetails, so its Start runs first.
            RectTransform dialog = Build.NewUi("FeedbackDialog", t, 0, -400, 800, 300).GetComponent<RectTransform>();
            // A 1920×1080 modal image sits behind the dialog and starts disabled.
            Image modal = Build.NewImage("Modal", dialog, "modal", 0, 0, 1920, 1080);
            modal.enabled = false;
            Image dialogAvatar = Build.NewImage("DialogAvatar", dialog, "avatar", -300, 0);
            Text dialogText = Build.NewLegacyText("DialogText", dialog, 100, 0, 500, 200);
            TextTypeWritter writer = dialogText.gameObject.AddComponent<TextTypeWritter>();

            // CaseDetails is added last so that every reference assigned below already exists.
            CaseDetails details = book.AddComponent<CaseDetails>();
            details.Title = title;
            details.Description = description;
            details.Avatar = avatar;
            details.SolvedStamp = stamp;
            details.BackButton = back.gameObject.AddComponent<CanvasGroup>();
            // The back and play buttons get CanvasGroups at alpha 0, so they start invisible.
            details.BackButton.alpha = 0;
            details.PlayButton = play.gameObject.AddComponent<CanvasGroup>();
            details.PlayButton.alpha = 0;
            details.PlayMiniGameButton = miniGame;
            miniGame.onClick.AddListener(details.PlayMiniGame);
            details.LevelSelectTitle = selectTitle;
            details.LevelSelectDisplay = selectDisplay;
            details.FootPrints = feet;
            details.FootPrintScripts = footprints;
            details.ReplayLevelButtonScripts = replays;
            // Grey, at about 63% opacity (160 of 255).
            details.DisabledFootPrintColor = new Color32(90, 90, 90, 160);
            details.FeedbackDialog = dialog;
            details.FeedbackDialogModalImage = modal;
            details.FeedbackDialogAvatar = dialogAvatar;
            details.TextTypeWritter = writer;
            details.AvatarList = new[] { Build.NewSprite("avatar1"), Build.NewSprite("avatar2"), Build.NewSprite("avatar3") };
            Build.NewButton("CloseFeedback", dialog, "button_close", null, details.CloseFeedBack, 350, 120, 60, 60);
            // Four description lines, added with Required values rising 0, 2, 3, 5.
            details.LineInfo.Add(new CaseDescriptionLineInfo { Required = 0, Prefix = "Victim", Info = "The night watchman" });
            details.LineInfo.Add(new CaseDescriptionLineInfo { Required = 2, Prefix = "Place", Info = "The harbour warehouse" });
            details.LineInfo.Add(new CaseDescriptionLineInfo { Required = 3, Prefix = "Weapon", Info = "A ship's rope" });
            details.LineInfo.Add(new CaseDescriptionLineInfo { Required = 5, Prefix = "Suspect", Info = "The night ferryman" });
        }

        private static RectTransform RectOf(Component component)
        {
            // Looks up the RectTransform on the component's own GameObject; GetComponent returns
            // null if there is none.
            return component.GetComponent<RectTransform>();
        }
    }
}

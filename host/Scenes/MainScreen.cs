// Builder of 05MainScreen: the profile manager, the screen's own objects and its windows (profiles,
// options with the tile sets, gallery).
using DG.Tweening;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// Holds no state of its own. Every object in the scene is created inside Make, and EngineHost
    /// decides when that runs.
    /// </summary>
    public static class MainScreenScene
    {
        public static void Register()
        {
            // Only hands Make over as a delegate. Nothing is built here, so Register can run
            // before the scene exists.
            EngineHost.RegisterScene(Scenes.MainScreen, Make);
        }

        private static void Make()
        {
            // The camera and EventSystem come first because Unity UI buttons only receive clicks
            // when an EventSystem is present.
            Build.NewCamera();
            Build.NewObject("EventSystem").AddComponent<EventSystem>();
            // Made first: it loads the profiles in Start before anything reads them.
            Build.NewObject("ProfileManager").AddComponent<MicroUIProfileManager>();
            Build.NewObject("WindowManager").AddComponent<MicroUIWindowManager>();

            Transform canvas = Build.NewCanvas("Canvas");
            Image shine = Build.NewImage("Shine", canvas, "main_shine", 0, 200, 600, 200);
            // AddComponent runs Awake at once but Start only later, so the image and the
            // 1.5-second duration set on the next lines are in place by the effect's Start, though
            // not in its Awake.
            MainScreenShineEffect shineEffect = shine.gameObject.AddComponent<MainScreenShineEffect>();
            shineEffect.ShineImage = shine;
            shineEffect.Duration = 1.5f;

            // Play sits at (0, -100) and Exit at (0, -250), 150 apart. Each button's click goes to
            // a MainScreenButton on its own object.
            Button play = Build.NewButton("PlayButton", canvas, "button_green", Build.Term("Interface/Play"), null, 0, -100);
            MainScreenButton playAction = play.gameObject.AddComponent<MainScreenButton>();
            play.onClick.AddListener(playAction.PlayAction);
            // Looks up the label child by the name "Text". If NewButton made no such child, Find
            // returns null and AddComponent throws.
            play.transform.Find("Text").gameObject.AddComponent<ButtonVisualAdjustments>();
            Button exit = Build.NewButton("ExitButton", canvas, "button_red", Build.Term("Interface/Exit"), null, 0, -250);
            MainScreenButton exitAction = exit.gameObject.AddComponent<MainScreenButton>();
            exit.onClick.AddListener(exitAction.ExitGameAction);

            // The butterfly on the play button flies its path, a loop back to its perch, while the mouse is
            // over its collider; the path's step-complete lets it rest and fly again.
            GameObject butterfly = Build.NewImage("ButterFly", canvas, "butterfly", 130, -70, 64, 64).gameObject;
            // The Animator is added without a controller being set here.
            butterfly.AddComponent<Animator>();
            DOTweenPath path = butterfly.AddComponent<DOTweenPath>();
            // The perch is read right after the image is placed, and every waypoint is an offset
            // from it. The path runs perch → (+120, +150) → (−80, +200) → perch, so it always ends
            // where it began.
            Vector3 perch = butterfly.transform.position;
            path.Waypoints.AddRange(new[] { perch + new Vector3(120, 150), perch + new Vector3(-80, 200), perch });
            // The collider matches the 64×64 image, so the hover area is the same size as the
            // picture.
            butterfly.AddComponent<BoxCollider2D>().size = new Vector2(64, 64);
            // The ButterFlyPlayButton is created inside this call, and its OnStep is registered in
            // the same step.
            path.OnStepComplete.AddListener(butterfly.AddComponent<ButterFlyPlayButton>().OnStep);

            GameObject playerPanel = Build.NewUi("PlayerNamePanel", canvas, -700, 450, 400, 80);
            // The listener gets the panel's CanvasGroup, which acts on the panel and all of its
            // children at once.
            CanvasGroup playerGroup = playerPanel.AddComponent<CanvasGroup>();
            PlayerNameListener playerName = playerPanel.AddComponent<PlayerNameListener>();
            playerName.MyCanvas = playerGroup;
            // The name text starts empty.
            playerName.PlayerName = Build.NewText("PlayerName", playerPanel.transform, "", 0, 0, 400, 80);

            // The version text starts empty at the bottom right, with CommitVersion on the same
            // object.
            Build.NewText("Version", canvas, "", 750, -500, 400, 40).gameObject.AddComponent<CommitVersion>();

            ProfileWindows(canvas);
            // OptionsWindow takes no canvas because it builds its own root.
            MicroUIWindow options = OptionsWindow();
            // The Options and Gallery openers sit at x −800, at y −300 and −400, under the
            // Profiles opener at −200.
            Opener("OptionsButton", canvas, options, true, -800, -300);
            Opener("GalleryButton", canvas, GalleryWindow(canvas), true, -800, -400);
        }

        // The first-profile window (opens itself with no profile), the profiles window with its five
        // name slots, and the new-profile and delete-confirmation windows it opens.
        private static void ProfileWindows(Transform canvas)
        {
            // The returned window is not kept; no button in this scene opens it.
            NameWindow<MicroUIWindowFirstProfileAction>("FirstProfileWindow", canvas);
            MicroUIWindow newProfile = NameWindow<MicroUIWindowNewProfileAction>("NewProfileWindow", canvas);
            // Cancel closes the new-profile window through SetWindowState(false).
            Opener("Cancel", newProfile.transform, newProfile, false, 150, -90);

            // The confirm window is built before the profiles window because the profiles window's
            // Delete button has to open it.
            MicroUIWindow confirm = Build.NewWindow("ConfirmDeleteWindow", canvas, true, 600, 300);
            MicroUIWindowConfirmDeleteProfile confirmAction = confirm.gameObject.AddComponent<MicroUIWindowConfirmDeleteProfile>();
            confirmAction.ProfileName = Build.NewText("ProfileName", confirm.transform, "", 0, 50, 500, 60);
            // Its script wires the confirm button itself (Start).
            confirmAction.ConfirmButton = Build.NewButton("Confirm", confirm.transform, "button_red", null, null, -150, -80);
            Opener("Cancel", confirm.transform, confirm, false, 150, -80);

            MicroUIWindow profiles = Build.NewWindow("ProfilesWindow", canvas, true, 700, 700);
            MicroUIWindowProfilesAction profilesAction = profiles.gameObject.AddComponent<MicroUIWindowProfilesAction>();
            // Exactly five rows. The loop sets row i at y = 220 − i·70, so Name1 is at 220 and
            // Name5 (i = 4) is at −60.
            profilesAction.PlayerNames = new TextMeshProUGUI[5];
            for (int i = 0; i < 5; i++)
            {
                profilesAction.PlayerNames[i] = Build.NewText("Name" + (i + 1), profiles.transform, "", 0, 220 - i * 70, 400, 60);
                // Each name text also gets a MicroUIProfileNameItem.
                profilesAction.PlayerNames[i].gameObject.AddComponent<MicroUIProfileNameItem>();
            }
            // New opens the new-profile window and Delete opens the confirm window, while Select
            // passes false and so closes the profiles window itself. The action script also keeps
            // all three buttons.
            profilesAction.NewButton = Opener("New", profiles.transform, newProfile, true, -220, -250);
            profilesAction.DeleteButton = Opener("Delete", profiles.transform, confirm, true, 0, -250);
            profilesAction.SelectButton = Opener("Select", profiles.transform, profiles, false, 220, -250);
            Opener("ProfilesButton", canvas, profiles, true, -800, -200);
        }

        // A name window: feedback, the name field (Return in it submits as OK does) and OK.
        private static MicroUIWindow NameWindow<T>(string name, Transform canvas) where T : MicroUIWindowNewProfileAction
        {
            MicroUIWindow window = Build.NewWindow(name, canvas, true, 600, 240);
            // The constraint on T means every name window's action has the Feedback, Input,
            // OKButton and ButtonAction members used below.
            T action = window.gameObject.AddComponent<T>();
            action.Feedback = Build.NewText("Feedback", window.transform, "", 0, 60, 500, 40);
            action.Input = Build.NewUi("Input", window.transform, 0, 0, 500, 60).AddComponent<TMP_InputField>();
            InputFieldEnterSubmit submit = action.Input.gameObject.AddComponent<InputFieldEnterSubmit>();
            // Return reaches the action through a chain: the field's onEndEdit calls
            // submit.OnEndEdit, whose EnterSubmit event calls action.ButtonAction. The event is
            // created and given its listener before the field is wired to it.
            submit.TextInput = action.Input;
            submit.EnterSubmit = new InputFieldEnterSubmit.EnterSubmitEvent();
            submit.EnterSubmit.AddListener(action.ButtonAction);
            action.Input.onEndEdit.AddListener(submit.OnEndEdit);
            // OK calls the same ButtonAction, but with the fixed argument bound by Build.Call
            // rather than the field's text.
            action.OKButton = Build.NewButton("OK", window.transform, "button_green", null, new Build.Call<string>(action.ButtonAction, "").Invoke, -150, -90);
            return window;
        }

        // Its own root canvas: the options window is kept across scenes, and only a root can be. The
        // tile-set buttons (twelve sets, three block sets) are under its CustomTileSetManager.
        private static MicroUIWindow OptionsWindow()
        {
            // Passing a null parent makes the window a root object; the false flag differs from
            // the other windows.
            MicroUIWindow window = Build.NewWindow("OptionsWindow", null, false, 900, 800);
            // The window has no parent canvas, so it needs a Canvas of its own for its UI to draw.
            window.gameObject.AddComponent<Canvas>();
            MicroUIWindowOptionsAction options = window.gameObject.AddComponent<MicroUIWindowOptionsAction>();
            // The custom cursor gets a newly made, blank 32×32 texture.
            window.gameObject.AddComponent<CustomCursor>().CursorTexture = new Texture2D(32, 32);
            window.gameObject.AddComponent<CustomTileSetManager>();
            Transform parent = window.transform;
            // Music sits at y 300 and sound at y 240. Both scrollbars report to the single
            // VolumeChanged handler, wrapped in Build.Drop<float> to fit the float listener that
            // onValueChanged takes.
            options.MusicVolumeScrollbar = Build.NewUi("MusicVolume", parent, 0, 300, 400, 30).AddComponent<Scrollbar>();
            options.MusicVolumeScrollbar.onValueChanged.AddListener(new Build.Drop<float>(options.VolumeChanged).Invoke);
            options.SoundVolumeScrollbar = Build.NewUi("SoundVolume", parent, 0, 240, 400, 30).AddComponent<Scrollbar>();
            options.SoundVolumeScrollbar.onValueChanged.AddListener(new Build.Drop<float>(options.VolumeChanged).Invoke);
            options.FullscreenToogle = Build.NewUi("FullScreen", parent, -150, 170, 60, 60).AddComponent<Toggle>();
            // The fullscreen toggle calls SetFullScreen directly. The custom-cursor toggle below
            // gets no listener here.
            options.FullscreenToogle.onValueChanged.AddListener(options.SetFullScreen);
            options.CustomCursorToogle = Build.NewUi("CustomCursor", parent, 150, 170, 60, 60).AddComponent<Toggle>();
            // Apply is at (−150, −330) and Close at (150, −330).
            Build.NewButton("Apply", parent, "button_green", null, options.Apply, -150, -330);
            Opener("Close", parent, window, false, 150, -330);

            // The same board palette and tile sets as the level's.
            BoardColorsScriptableObject colors = InGameScenes.Palette;
            Sprite frame = Build.NewSprite("tile_frame");
            Sprite frameSelected = Build.NewSprite("tile_frame_selected");
            // Indexes 0–11 become Tile1–Tile12 and 12–14 become Block1–Block3 (i − 11). Eight
            // frames fit per row, 110 apart: x = −385 + (i % 8)·110, and y is 60 for i < 8,
            // otherwise −60. For example, i = 12 gives Block1 at (55, −60).
            for (int i = 0; i < 15; i++)
            {
                bool block = i >= 12;
                Image image = Build.NewImage((block ? "Block" : "Tile") + (block ? i - 11 : i + 1), parent, "tile_frame", -385 + i % 8 * 110, i < 8 ? 60 : -60, 100, 100);
                TileSelect select = image.gameObject.AddComponent<TileSelect>();
                select.IsBlockType = block;
                // The variation uses the same formula as the name, so "Tile5" has variation 5 and
                // "Block2" has variation 2.
                select.TileVariation = block ? i - 11 : i + 1;
                select.BoardColors = colors;
                select.TileFrame = frame;
                select.TileFrameSelected = frameSelected;
                // The Button is added onto the frame image itself, so clicking anywhere on it
                // calls SelectTile.
                image.gameObject.AddComponent<Button>().onClick.AddListener(select.SelectTile);
                for (int corner = 1; corner <= 4; corner++)
                {
                    // Four 50×50 quarters fill the 100×100 frame. corner % 2 gives x +25 for
                    // corners 1 and 3 and −25 for corners 2 and 4, and corners 1–2 sit on the
                    // upper row at y +25.
                    Build.NewImage(corner.ToString(), image.transform, "tile", corner % 2 * 50 - 25, corner < 3 ? 25 : -25, 50, 50);
                }
            }
            return window;
        }

        // Twelve pages (GalleryCase 1-12) of ten pictures (GalleryLevelItem, its level number as its
        // sprite's name), next and previous, the page title and the tooltip.
        private static MicroUIWindow GalleryWindow(Transform canvas)
        {
            MicroUIWindow window = Build.NewWindow("GalleryWindow", canvas, true, 1400, 900);
            GalleryWindow gallery = window.gameObject.AddComponent<GalleryWindow>();
            gallery.CaseTitleText = Build.NewLegacyText("Title", window.transform, 0, 380, 800, 80);
            gallery.EmptySprite = Build.NewSprite("empty");
            // 120 sprites, twelve pages of ten, filled in the loop below.
            gallery.CasesSprites = new Sprite[120];
            // Twelve pages of 920, centred on the content: GalleryWindow's start position 5060 shows the first.
            GameObject scroll = Build.NewUi("Scroll", window.transform, 0, 0, 920, 600);
            gallery.ContentRect = Build.NewUi("Content", scroll.transform, 5060, 0, 920 * 12, 600).GetComponent<RectTransform>();
            scroll.AddComponent<ScrollRect>().content = gallery.ContentRect;
            // The ScrollSnapGallery sits on the same object as the ScrollRect whose content it
            // moves, and the Next and Previous buttons call it.
            gallery.ScrollSnap = scroll.AddComponent<ScrollSnapGallery>();
            for (int page = 0; page < 12; page++)
            {
                // Pages are spaced 920 apart around the content's centre, from page 0 at −5060 to
                // page 11 at +5060. With the content at x 5060, page 0 lands at 5060 − 5060 = 0,
                // the middle of the view.
                GalleryCase galleryCase = Build.NewUi("Case" + (page + 1), gallery.ContentRect, (page - 5.5f) * 920, 0, 920, 600).AddComponent<GalleryCase>();
                galleryCase.CaseNumber = page + 1;
                for (int i = 0; i < 10; i++)
                {
                    // Levels are numbered from 1 across pages; for example, page 2, i = 3 gives
                    // level 24, stored at index 23.
                    int level = page * 10 + i + 1;
                    gallery.CasesSprites[level - 1] = Build.NewSprite(level.ToString());
                    // Pictures are laid out five to a row, 180 apart: x runs −360, −180, 0, 180,
                    // 360, with y at 130 for the first five and −130 for the rest.
                    Image picture = Build.NewUi("Level" + (i + 1), galleryCase.transform, -360 + i % 5 * 180, i < 5 ? 130 : -130, 160, 160).AddComponent<Image>();
                    picture.sprite = gallery.CasesSprites[level - 1];
                    picture.gameObject.AddComponent<EventTrigger>();
                    picture.gameObject.AddComponent<GalleryLevelItem>();
                }
            }
            // Next and Previous sit at ±650, outside the 920-wide scroll view, as 80×80 buttons.
            Build.NewButton("Next", window.transform, "button_next", null, gallery.ScrollSnap.NextScreen, 650, 0, 80, 80);
            Build.NewButton("Previous", window.transform, "button_previous", null, gallery.ScrollSnap.PreviousScreen, -650, 0, 80, 80);
            Opener("Close", window.transform, window, false, 0, -400);
            GameObject tooltip = Build.NewUi("Tooltip", window.transform, 0, 0, 400, 60);
            gallery.TooltipRectTransform = tooltip.GetComponent<RectTransform>();
            gallery.TooltipCanvasGroup = tooltip.AddComponent<CanvasGroup>();
            // The tooltip starts fully transparent.
            gallery.TooltipCanvasGroup.alpha = 0;
            gallery.TooltipText = Build.NewLegacyText("Text", tooltip.transform, 0, 0, 400, 60);
            return window;
        }

        // A button that opens or closes a window, as the scene's buttons call SetWindowState(bool).
        private static Button Opener(string name, Transform parent, MicroUIWindow window, bool open, float x, float y)
        {
            // Every opener uses the yellow sprite. Build.Call binds the open flag so that a click
            // with no arguments can call SetWindowState(open).
            return Build.NewButton(name, parent, "button_yellow", null, new Build.Call<bool>(window.SetWindowState, open).Invoke, x, y);
        }
    }
}

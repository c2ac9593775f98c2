// Builders of 06Loading and 08InGame: the loading screen and the level with its boards, tools and windows.
using System.Reflection;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Register builds the shared prefabs once, and Make and its helpers read those static fields,
    /// so Register must run before 08InGame is built.
    /// </summary>
    public static class InGameScenes
    {
        /// <summary>
        /// The colour count. It sizes the palette, every tile set, and the switcher's DisplayTiles
        /// and ComputerColors, keeping indices aligned across them.
        /// </summary>
        private const int PaletteSize = 15;

        // The prefabs LevelLoader, BoardSwitcherButton and the pool instantiate, made once.
        internal static BoardColorsScriptableObject Palette { get; private set; }
        /// <summary>
        /// Templates shared by every build of 08InGame: the loader's boards, indicators, cross and
        /// tile, the switcher's BoardColor, and the pool's token and particles.
        /// </summary>
        private static GameObject _board, _boardDiscovered, _indicatorH, _indicatorV, _cross, _tile, _boardColor, _token, _tokenParticles;

        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.BoardLoading, Loading);
            EngineHost.RegisterScene(Scenes.InGame, Make);
            // The palette is made before MakeTile, which copies Palette into the tile prefab;
            // swapping these lines would leave the tile's table null.
            Palette = MakePalette();
            _board = MakeBoard("Board", false);
            _boardDiscovered = MakeBoard("BoardDiscovered", true);
            _cross = Build.NewPrefab("Cross");
            _cross.AddComponent<Image>();
            _cross.SetActive(false);
            // The horizontal clue prefab gets 8 number texts and the vertical one 10.
            _indicatorH = MakeIndicator("IndicatorH", IndicatorType.HORIZONTAL, 8);
            _indicatorV = MakeIndicator("IndicatorV", IndicatorType.VERTICAL, 10);
            _tile = MakeTile();
            _boardColor = MakeBoardColor();
            _token = Build.NewPrefab("Token");
            // A 32 x 32 token, the same size as a tile.
            _token.GetComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
            _token.AddComponent<Image>();
            _token.AddComponent<Token>();
            _tokenParticles = MakeTokenParticles();
        }

        private static void Loading()
        {
            GameObject camera = Build.NewObject("CameraLoading");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            // The loading scene names 08InGame as its next scene, and the loading bar carries
            // FakeLoading.
            Build.NewObject("SceneManagerBypass").AddComponent<SceneManagerBypass>().NextScene = Scenes.InGame;
            Transform canvas = Build.NewCanvas("Canvas");
            Build.NewImage("LoadingBar", canvas, "loading_bar", 0, 0, 600, 40).gameObject.AddComponent<FakeLoading>();
        }

        // Made in execution order: LevelLoader before GameManager, ContainerPosition after both.
        private static void Make()
        {
            Build.NewCamera().gameObject.AddComponent<PixelPerfect>();
            LevelLoader loader = MakeLevelLoader();
            GameObject gmObject = Build.NewObject("GameManager");
            // The tag lets scripts that look up the manager by tag find it.
            gmObject.tag = Tags.GAMEMANAGER;
            GameManager gm = gmObject.AddComponent<GameManager>();
            loader.GameManager = gm;
            // Index 0 is the wand token and index 1 the bomb token.
            gm.Tokens = new[] { Build.NewSprite("token_wand"), Build.NewSprite("token_bomb") };

            Transform boardCanvas = Build.NewCanvas("CanvasBoard");
            gm.CanvasBoard = boardCanvas.GetComponent<Canvas>();
            Image background = Build.NewImage("GameBackground", boardCanvas, "background_1", 0, 0, Screen.width, Screen.height);
            DynamicBackground dynamic = boardCanvas.gameObject.AddComponent<DynamicBackground>();
            dynamic.Target = background;
            dynamic.Background = new[] { Build.NewSprite("background_1"), Build.NewSprite("background_2"), Build.NewSprite("background_3") };
            GameObject panel = Build.NewUi("GamePanel", boardCanvas, 0, 0, Screen.width, Screen.height);
            // Behind the tiles (earlier in the hierarchy), around the shown board: a drag that leaves the tiles ends there.
            GameObject back = Build.NewImage("Background", panel.transform, "board_background", -240, 20, 768, 608).gameObject;
            back.tag = Tags.BACKGROUND;
            back.layer = LayerMask.NameToLayer("Background");
            // The collider matches the 768 x 608 image, so the area that ends a drag covers the
            // whole board background.
            back.AddComponent<BoxCollider2D>().size = new Vector2(768, 608);
            // 640 x 480 is 20 by 15 tiles of 32 units, the Size given in the position set below.
            GameObject container = Build.NewUi("Container", panel.transform, 0, 0, 640, 480);
            container.tag = Tags.BOARDCONTAINER;
            ContainerPosition position = container.AddComponent<ContainerPosition>();
            position.GameManager = gm;
            // The shown board's top-left tile at (400, 800).
            position.PositionSets = new[] { new PositionSet { Size = new Vector2(20, 15), Position = new Vector3(400, 800, 0) } };
            gm.HintSpark = Build.NewImage("HintSpark", boardCanvas, "hint_spark", 0, 0, 32, 32).gameObject;
            // The hint spark turns about z and stays hidden until shown.
            gm.HintSpark.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
            gm.HintSpark.SetActive(false);

            // Built before AspectRatioAdjust because that setup looks up "SideBar" under this
            // canvas; if it were built later, Find would return null and GetComponent would throw.
            Transform ui = MakeInGameUi(gm, background.gameObject);
            AspectRatioAdjust aspect = boardCanvas.gameObject.AddComponent<AspectRatioAdjust>();
            aspect.PanelBoards = panel.transform;
            aspect.SideBarUI = ui.Find("SideBar").GetComponent<RectTransform>();
            MakeLevelComplete(gm);
            MakeGameOver(gm);
            InGameMenus.Make(gm, loader);
            Transform loading = Build.NewCanvas("CanvasLoading");
            loading.gameObject.AddComponent<CanvasGroup>();
            GameObject sound = Build.NewObject("ExtraSound");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<ExtraSound>();

            // The pool is named "InGame" and is keyed by "Token" and "TokenParticles", the static
            // prefabs built in Register.
            SpawnPool pool = PoolManager.Pools.Create("InGame");
            pool.Prefabs["Token"] = _token.transform;
            pool.Prefabs["TokenParticles"] = _tokenParticles.transform;
        }

        private static LevelLoader MakeLevelLoader()
        {
            LevelLoader loader = Build.NewObject("LevelLoader").AddComponent<LevelLoader>();
            // The loader and the tile prefab share one palette object.
            loader.BoardColorsTable = Palette;
            loader.BoardPrefab = _board.GetComponent<RectTransform>();
            loader.BoardDiscoveredPrefab = _boardDiscovered.GetComponent<RectTransform>();
            loader.IndicatorPrefabHorizontal = _indicatorH.GetComponent<RectTransform>();
            loader.IndicatorPrefabVertical = _indicatorV.GetComponent<RectTransform>();
            loader.IndicatorNumberCrossPrefab = _cross;
            loader.TilePrefab = _tile.GetComponent<RectTransform>();
            loader.DefaultNumberMaterial = new Material();
            loader.CrossedNumberMaterial = new Material();
            // The loader starts at level 1.
            loader.LoadLevelNumber = 1;
            return loader;
        }

        // The side bar (timer, level, stars, lives, hints, tools, board buttons, eye) and the tool cursor.
        private static Transform MakeInGameUi(GameManager gm, GameObject background)
        {
            Transform ui = Build.NewCanvas("CanvasInGameUI");
            gm.CanvasInGameUI = ui.gameObject.AddComponent<CanvasGroup>();
            Transform bar = Build.NewUi("SideBar", ui, 700, 0, 400, 1000).transform;
            gm.UiTimerText = Build.NewText("Timer", bar, "0:00", 0, 450);
            Build.NewText("LevelDisplay", bar, "", 0, 390).gameObject.AddComponent<LevelDisplay>();
            gm.SmallStar2 = Build.NewImage("SmallStar2", bar, "star", 0, 330, 40, 40).gameObject;
            gm.SmallStar3 = Build.NewImage("SmallStar3", bar, "star", 60, 330, 40, 40).gameObject;

            MistakeDisplay mistakes = Build.NewUi("MistakeDisplay", bar, 0, 260, 300, 60).AddComponent<MistakeDisplay>();
            mistakes.Items = new Image[3];
            mistakes.MistakeItems = new MistakeDisplayItem[3];
            for (int i = 0; i < 3; i++)
            {
                // Three lives, 80 apart: at x = -80, 0 and 80.
                mistakes.Items[i] = Build.NewImage("Life" + (i + 1), mistakes.transform, "life", i * 80 - 80, 0, 60, 60);
                mistakes.MistakeItems[i] = mistakes.Items[i].gameObject.AddComponent<MistakeDisplayItem>();
            }
            mistakes.MistakeSprite = Build.NewSprite("life_lost");
            // Seven frames, named life_lost_0 to life_lost_6.
            mistakes.MistakeSpritesAnim = Sprites("life_lost_", 7);
            gm.MistakeDisplay = mistakes;

            Hints hints = Build.NewUi("Hints", bar, 0, 160, 300, 100).AddComponent<Hints>();
            hints.Item = Build.NewImage("HintMeter", hints.transform, "hint_meter", -100, 0, 80, 80).gameObject.AddComponent<HintItem>();
            hints.Item.FillMaterial = new Material();
            hints.Item.SecondsToFill = 30;
            // The hint button calls the meter's UseHint, and the hint spark starts from the
            // button.
            hints.Button = Build.NewButton("HintButton", hints.transform, "button_hint", null, hints.Item.UseHint, 60, 0, 160, 80);
            hints.SparkStartingPoint = hints.Button.transform;
            gm.Hints = hints;

            MakeTools(ui, bar);
            BoardSwitcherButton switcher = Build.NewUi("BoardSwitcher", bar, 0, -160, 300, 80).AddComponent<BoardSwitcherButton>();
            // An empty "Tiles" container under the switcher, next to the prefab it is given.
            Build.NewUi("Tiles", switcher.transform, 0, 0, 300, 80);
            switcher.UIBoardColorPrefab = _boardColor;
            switcher.ScreenColor = Build.NewImage("ScreenColor", switcher.transform, "screen_color", 0, 60, 300, 20);
            // One sprite per palette colour: board_button_0 to board_button_14, and likewise
            // computer_color_0 to computer_color_14.
            switcher.DisplayTiles = Sprites("board_button_", PaletteSize);
            switcher.ComputerColors = Sprites("computer_color_", PaletteSize);

            GameObject eye = Build.NewImage("EyeButton", bar, "eye_open", 0, -300, 80, 80).gameObject;
            EyeBackgroundViewer viewer = eye.AddComponent<EyeBackgroundViewer>();
            viewer.GameBackground = background;
            viewer.EyeCloseCanvasGroup = Build.NewImage("EyeClose", eye.transform, "eye_closed", 0, 0, 80, 80).gameObject.AddComponent<CanvasGroup>();
            // The closed-eye overlay starts fully transparent. Pointer enter and exit on the eye
            // button call the viewer's MouseEnter and MouseExit.
            viewer.EyeCloseCanvasGroup.alpha = 0f;
            EventTrigger trigger = eye.AddComponent<EventTrigger>();
            Build.On(trigger, EventTriggerType.PointerEnter, viewer.MouseEnter);
            Build.On(trigger, EventTriggerType.PointerExit, viewer.MouseExit);
            return ui;
        }

        private static void MakeTools(Transform ui, Transform bar)
        {
            ToolManager tools = Build.NewUi("Tools", bar, 0, 0, 300, 120).AddComponent<ToolManager>();
            // Wand on the left (x = -80), bomb on the right (x = 80); each button switches the
            // click mode.
            tools.WandButton = Build.NewButton("WandButton", tools.transform, "wand", null, tools.ChangeClickModeToWand, -80, 0, 100, 100);
            tools.BombButton = Build.NewButton("BombButton", tools.transform, "bomb", null, tools.ChangeClickModeToBomb, 80, 0, 100, 100);
            tools.WandFillImage = Build.NewImage("WandFill", tools.WandButton.transform, "wand_fill", 0, 0, 100, 100);
            tools.BombFillImage = Build.NewImage("BombFill", tools.BombButton.transform, "bomb_fill", 0, 0, 100, 100);
            tools.WandFilling = Build.NewImage("WandFilling", tools.WandButton.transform, "wand_filling").gameObject;
            tools.WandFilled = Build.NewImage("WandFilled", tools.WandButton.transform, "wand_filled").gameObject;
            // The charged wand's shine turns; it shows once the wand is charged.
            tools.WandFilled.AddComponent<CFX2_AutoRotate>();
            tools.WandFilled.SetActive(false);
            tools.BombHUDImage = tools.BombButton.GetComponent<Image>();
            // Keeps the bomb button's starting sprite beside bomb_full, so both sprites are at
            // hand.
            tools.BombHUDSprite = tools.BombHUDImage.sprite;
            tools.BombHUDSpriteFull = Build.NewSprite("bomb_full");
            tools.WandImage = Build.NewSprite("cursor_wand");
            tools.BombImage = Build.NewSprite("cursor_bomb");
            tools.WandSparkDestination = tools.WandButton.transform;
            tools.BombSparkDestination = tools.BombButton.transform;
            // The cursor image hangs from the UI canvas rather than the side bar, so its position
            // does not depend on the bar's.
            tools.FollowCursorImage = Build.NewImage("FollowCursor", ui, "cursor_tool", 0, 0, 64, 64);
            tools.FollowCursorTransform = tools.FollowCursorImage.GetComponent<RectTransform>();
        }

        // The summary of a won level: stars and the picture's name, back to the chapter screen, restart.
        private static void MakeLevelComplete(GameManager gm)
        {
            Transform canvas = Build.NewCanvas("CanvasLevelComplete");
            gm.CanvasLevelComplete = canvas.GetComponent<Canvas>();
            // The window starts hidden, through Hidden's settings.
            gm.CanvasGroupLevelComplete = Hidden(canvas.gameObject);
            LevelCompletedWrapper wrapper = canvas.gameObject.AddComponent<LevelCompletedWrapper>();
            SummaryWindow summary = Build.NewUi("SummaryWindow", canvas, 0, 50, 800, 600).AddComponent<SummaryWindow>();
            summary.Star1 = Build.NewImage("Star1", summary.transform, "star", -120, 200, 80, 80).gameObject;
            summary.Star2 = Build.NewImage("Star2", summary.transform, "star", 0, 200, 80, 80).gameObject;
            summary.Star3 = Build.NewImage("Star3", summary.transform, "star", 120, 200, 80, 80).gameObject;
            summary.Thumb = Build.NewImage("Thumb", summary.transform, "thumb", 0, 0, 300, 225);
            summary.Name = Build.NewText("Name", summary.transform, "", 0, -160, 600);
            wrapper.ButtonCanvas = Build.NewUi("Buttons", canvas, 0, -350, 800, 100).AddComponent<CanvasGroup>();
            // ProceedButton is the "BackButton", which calls BackToCaseSelection; the restart
            // button calls RestartLevel.
            wrapper.ProceedButton = Build.NewButton("BackButton", wrapper.ButtonCanvas.transform, "button_green", null, gm.BackToCaseSelection, -150, 0);
            Build.NewButton("RestartButton", wrapper.ButtonCanvas.transform, "button_red", null, gm.RestartLevel, 150, 0);
        }

        private static void MakeGameOver(GameManager gm)
        {
            Transform canvas = Build.NewCanvas("CanvasGameOver");
            gm.CanvasGameOver = canvas.GetComponent<Canvas>();
            GameOverWrapper wrapper = canvas.gameObject.AddComponent<GameOverWrapper>();
            // The same group object goes to both the wrapper and the manager.
            wrapper.CanvasGroup = gm.CanvasGroupGameOver = Hidden(canvas.gameObject);
            wrapper.PopUp = Build.NewImage("PopUp", canvas, "popup_game_over", 0, 0, 600, 400).GetComponent<RectTransform>();
            // The popup starts at zero scale, and the retry button starts non-interactable and
            // fully transparent.
            wrapper.PopUp.localScale = Vector3.zero;
            wrapper.Button = Build.NewButton("RetryButton", wrapper.PopUp, "button_red", null, gm.RestartLevel, 0, -100);
            wrapper.Button.interactable = false;
            wrapper.CanvasGroupButton = wrapper.Button.gameObject.AddComponent<CanvasGroup>();
            wrapper.CanvasGroupButton.alpha = 0f;
        }

        // A window's group: clear, and neither clickable nor in the way until its script shows it.
        private static CanvasGroup Hidden(GameObject go)
        {
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
            return group;
        }

        // The board palette (15 colours) and its 12 tile sets of one sprite a colour.
        private static BoardColorsScriptableObject MakePalette()
        {
            var table = ScriptableObject.CreateInstance<BoardColorsScriptableObject>();
            table.BoardColors = new Color32[PaletteSize];
            for (int i = 0; i < PaletteSize; i++)
            {
                // Colours step evenly: i = 0 gives (40, 250, 0, 255) and i = 14 gives (222, 96,
                // 238, 255). Every channel stays within 0..255, so the casts and the % 256 never
                // wrap.
                table.BoardColors[i] = new Color32((byte)(40 + i * 13), (byte)(250 - i * 11), (byte)(i * 17 % 256), 255);
            }
            // Each set BoardTiles_N gets one sprite a colour; the mistake, block and background fields one sprite each.
            foreach (FieldInfo field in typeof(BoardColorsScriptableObject).GetFields())
            {
                if (field.FieldType == typeof(Sprite[]))
                {
                    field.SetValue(table, Sprites(field.Name + "_", PaletteSize));
                }
                else if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(table, Build.NewSprite(field.Name));
                }
            }
            return table;
        }

        private static Sprite[] Sprites(string prefix, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                // Names are the prefix plus the index, e.g. "life_lost_0".
                sprites[i] = Build.NewSprite(prefix + i);
            }
            return sprites;
        }

        // A board: its tiles under "Tiles" (BoardWrapper) and its clues under "Indicators"; the
        // combined board also has its "Border" and sits to the right of the shown board.
        private static GameObject MakeBoard(string name, bool discovered)
        {
            GameObject go = Build.NewPrefab(name);
            go.AddComponent<CanvasGroup>();
            Board board = go.AddComponent<Board>();
            // The combined board's tiles sit 700 to the right. Its Border is 649 x 491 at the same
            // x, a little larger than the 640 x 480 tile area.
            board.BoardWrapper = Build.NewUi("Tiles", go.transform, discovered ? 700 : 0, 0, 640, 480).GetComponent<RectTransform>();
            board.Indicators = Build.NewUi("Indicators", go.transform).GetComponent<RectTransform>();
            if (discovered)
            {
                Build.NewImage("Border", go.transform, "board_border", 700, 0, 649, 491);
            }
            return go;
        }

        private static GameObject MakeIndicator(string name, IndicatorType type, int texts)
        {
            GameObject go = Build.NewPrefab(name);
            Indicator indicator = go.AddComponent<Indicator>();
            indicator.IndicatorType = type;
            indicator.Texts = new TextMeshProUGUI[texts];
            for (int i = 0; i < texts; i++)
            {
                // Horizontal indicators place their texts at y = 32·i and vertical ones at x =
                // -32·i, so Number1 sits at the origin and the rest follow 32 apart.
                bool column = type == IndicatorType.HORIZONTAL;
                indicator.Texts[i] = Build.NewText("Number" + (i + 1), go.transform, "", column ? 0 : -32 * i, column ? 32 * i : 0, 32, 32);
            }
            indicator.ImageHighlight = Build.NewImage("Highlight", go.transform, "clue_highlight", 0, 0, 32, 32).gameObject;
            indicator.ImageHighlight.SetActive(false);
            Build.NewImage("Borda1st", go.transform, "clue_border", 0, 0, 32, 32);
            return go;
        }

        // A tile with the children Tile reads by field and by name ("bg", "sprite", "action").
        private static GameObject MakeTile()
        {
            GameObject go = Build.NewPrefab("Tile");
            // The TILE tag, the Image and the BoxCollider2D sit on the root; the children are
            // offset by (16, -16), half a tile.
            go.tag = Tags.TILE;
            go.AddComponent<Image>();
            go.AddComponent<BoxCollider2D>();
            Tile tile = go.AddComponent<Tile>();
            tile.BoardColorsTable = Palette;
            Build.NewImage("bg", go.transform, "tile_background_1", 16, -16, 32, 32);
            tile.Sprite = Build.NewImage("sprite", go.transform, "tiles1_0", 16, -16, 32, 32);
            tile.SpriteAction = Build.NewImage("action", go.transform, "tile_background_1", 16, -16, 32, 32);
            tile.SpriteHighlight = Build.NewImage("highlight", go.transform, "tile_highlight", 16, -16, 32, 32);
            // The highlight and the queue number start hidden.
            tile.SpriteHighlight.gameObject.SetActive(false);
            tile.QueueWrapper = Build.NewUi("Queue", go.transform, 16, -16, 32, 32);
            tile.QueueFrame = Build.NewImage("QueueFrame", tile.QueueWrapper.transform, "queue_frame", 0, 0, 32, 32);
            tile.QueueNumber = Build.NewText("QueueNumber", tile.QueueWrapper.transform, "", 0, 0, 32, 32);
            tile.QueueWrapper.SetActive(false);
            return go;
        }

        // A board button: child 0 the check of a finished board, child 1 the selection marker.
        private static GameObject MakeBoardColor()
        {
            GameObject go = Build.NewPrefab("BoardColor");
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);
            go.AddComponent<Image>();
            SelectBoardColor select = go.AddComponent<SelectBoardColor>();
            // Check is created before Selected, which makes it child 0 and Selected child 1;
            // reordering these lines changes which child is which.
            Build.NewImage("Check", go.transform, "board_check", 0, 0, 32, 32).gameObject.SetActive(false);
            select.BoardSelected = Build.NewImage("Selected", go.transform, "board_selected", 0, 0, 64, 64).gameObject;
            select.BoardSelected.SetActive(false);
            return go;
        }

        // The sparks of a found token: the carrier flies, its particles are restarted a frame after they
        // wake and removed once they die, and the carrier goes when it has no particles left.
        private static GameObject MakeTokenParticles()
        {
            GameObject go = Build.NewPrefab("TokenParticles");
            go.AddComponent<TokenParticles>();
            go.AddComponent<CFX_AutodestructWhenNoChildren>();
            go.AddComponent<CFX_InspectorHelp>().Title = "Token sparks";
            // The particle system sits on the "Sparks" child rather than the carrier, so the
            // carrier is left with no children once the sparks are destroyed.
            GameObject sparks = Build.NewUi("Sparks", go.transform);
            sparks.AddComponent<ParticleSystem>();
            sparks.AddComponent<CFX_ShurikenThreadFix>();
            sparks.AddComponent<CFX_AutoDestructShuriken>();
            // They burst out in a random direction as the carrier flies.
            sparks.AddComponent<CFX3_Demo_Translate>();
            return go;
        }
    }
}

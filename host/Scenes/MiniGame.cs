// Builder of 09MiniGame: the chase board, the player and the killer.
using DarkTonic.MasterAudio;
using MiniGame;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MiniGameScene
    {
        /// <summary>
        /// Built once in Register and then shared by every later Make, so every load and every
        /// chapter uses these same objects.
        /// </summary>
        private static GameObject _board;
        private static GameObject _effectJail;

        public static void Register()
        {
            // Make is only registered here. The board and effect are built right after, in
            // Register, so they already exist when the host runs Make.
            EngineHost.RegisterScene(Scenes.MiniGame, Make);
            _board = MakeBoard();
            _effectJail = Build.NewPrefab("EffectJail", false);
            _effectJail.AddComponent<ParticleSystem>();
        }

        // One small board for every chapter: Node1 (the player's start) and Node3 (the killer's)
        // are each joined to Node2, Node4 and Node6; Node5, blocked, is off Node3. After any first
        // move the killer has two open ways at different distances; only the blockage corners it.
        private static GameObject MakeBoard()
        {
            GameObject board = Build.NewPrefab("Board", false);
            board.AddComponent<MiniGameBoard>();
            // Node positions in order Node1–Node6, set as local positions under the board.
            Vector2[] spots = { new(700, 300), new(1100, 300), new(1100, 700), new(600, 800), new(1400, 900), new(300, 1000) };
            var nodes = new MiniGameNode[spots.Length];
            for (int i = 0; i < spots.Length; i++)
            {
                GameObject go = Build.NewObject("Node" + (i + 1), board.transform);
                go.transform.localPosition = spots[i];
                // Each node gets an 80×80 collider and the "node" sprite.
                go.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
                go.AddComponent<SpriteRenderer>().sprite = Build.NewSprite("node");
                nodes[i] = go.AddComponent<MiniGameNode>();
            }
            // The indexes are zero-based: nodes[0] is Node1, nodes[2] is Node3 (the killer's
            // start) and nodes[4] is Node5.
            nodes[0].StartPoint = true;
            nodes[2].StartPoint = true;
            nodes[2].PlayerType = MiniGame.Type.KILLER;
            nodes[4].Blocked = true;
            // Zero-based index pairs, so {0, 1} joins Node1 and Node2. Node3 (index 2) appears in
            // four pairs and so has four neighbours: Node2, Node4, Node5 and Node6.
            int[,] paths = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 0 }, { 2, 4 }, { 0, 5 }, { 5, 2 } };
            for (int i = 0; i < paths.GetLength(0); i++)
            {
                // Each pair is added in both directions, so every path can be walked either way.
                // The seven pairs give fourteen entries.
                nodes[paths[i, 0]].EnabledPath.Add(nodes[paths[i, 1]].gameObject);
                nodes[paths[i, 1]].EnabledPath.Add(nodes[paths[i, 0]].gameObject);
            }
            return board;
        }

        private static void Make()
        {
            Build.NewCamera();
            MiniGameManager manager = Build.NewObject("MiniGameManager").AddComponent<MiniGameManager>();
            // The player and killer are free-standing objects; neither is placed under the board.
            manager.Player = Piece("Player", MiniGame.Type.PLAYER);
            manager.Killer = Piece("Killer", MiniGame.Type.KILLER);
            manager.BlockSprite = new[] { Build.NewSprite("block_1"), Build.NewSprite("block_2") };
            manager.Badge = Build.NewSprite("badge");
            // One slot per chapter, every slot holding the same shared board.
            manager.Boards = new GameObject[ChapterManager.TotalChapters];
            for (int i = 0; i < manager.Boards.Length; i++)
            {
                manager.Boards[i] = _board;
            }
            manager.EffectJail = _effectJail;

            Transform canvas = Build.NewCanvas("Canvas");
            // Both Menu and the dialog's Back button get ResetIsMiniGame through NewButton and
            // BackToCaseSelect added afterwards.
            manager.MenuButton = Build.NewButton("MenuButton", canvas, "button_menu", null, manager.ResetIsMiniGame, -800, 450);
            manager.MenuButton.onClick.AddListener(manager.BackToCaseSelect);
            manager.RestartButton = Build.NewButton("RestartButton", canvas, "button_restart", null, manager.RestartCurrentScene, -550, 450);
            manager.PlaceBlockButton = Build.NewButton("Blockage", canvas, "button_blockage", null, manager.PlaceBlockage, 800, 450);
            manager.PlaceBlockButton.gameObject.AddComponent<EventSounds>();
            // The count text is a child of the blockage button.
            manager.PlaceBlockButtonTextCount = Build.NewLegacyText("Count", manager.PlaceBlockButton.transform);

            // Off screen until CoTriggerFeedbackDialog moves it to the centre.
            manager.FeedbackDialog = Build.NewImage("FeedbackDialog", canvas, "dialog", 0, -1000, 800, 300).GetComponent<RectTransform>();
            Text text = Build.NewLegacyText("Text", manager.FeedbackDialog, 0, 0, 700, 100);
            // The dialog text is set to the KillerJailed term in advance.
            text.text = Build.Term("MiniGame/KillerJailed");
            manager.TextTypeWritter = text.gameObject.AddComponent<TextTypeWritter>();
            Button back = Build.NewButton("BackButton", manager.FeedbackDialog, "button_green", null, manager.ResetIsMiniGame, 0, -100);
            back.onClick.AddListener(manager.BackToCaseSelect);
        }

        private static MiniGamePlayer Piece(string name, MiniGame.Type type)
        {
            GameObject go = Build.NewObject(name);
            // The sprite name is the lowercased piece name, "player" or "killer".
            go.AddComponent<SpriteRenderer>().sprite = Build.NewSprite(name.ToLowerInvariant());
            MiniGamePlayer piece = go.AddComponent<MiniGamePlayer>();
            piece.Type = type;
            return piece;
        }
    }
}

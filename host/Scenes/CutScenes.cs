// Builders of 04CutScene, 11LevelCutScene and 10GameEnding: the story pages and the ending.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    /// <summary>
    /// Register maps each scene constant to the method that builds its objects. Each builder starts
    /// with NewScene, so every scene gets its own camera and canvas.
    /// </summary>
    public static class CutScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(Scenes.CutScene, Intro);
            EngineHost.RegisterScene(Scenes.LeveCutScene, LevelCutScene);
            EngineHost.RegisterScene(Scenes.GameEnding, Ending);
        }

        // The video (woken by IntroSequence), the story group with its text, the skip group.
        private static void Intro()
        {
            Transform canvas = NewScene();
            // The video fills the screen and starts inactive.
            GameObject video = Build.NewUi("Video", canvas, 0, 0, Screen.width, Screen.height);
            VideoPlayer player = video.AddComponent<VideoPlayer>();
            video.SetActive(false);
            GameObject story = Build.NewUi("Story", canvas, 0, 0, 1200, 600);
            CanvasGroup storyGroup = story.AddComponent<CanvasGroup>();
            GameObject sequence = Build.NewObject("IntroSequence");
            sequence.AddComponent<AudioSource>();
            IntroSequence intro = sequence.AddComponent<IntroSequence>();
            intro.CanvasStory = storyGroup;
            // StoryText starts empty and sits under Story, so it fades with the story group's
            // CanvasGroup.
            intro.StoryText = Build.NewText("StoryText", story.transform, "", 0, 0, 1200, 600);
            intro.Video = player;
            intro.VoiceOver = NewClip("voice_intro");
            // NewSkip wires the skip button to the intro's SkipClickAction and returns the group
            // that holds that button.
            intro.CanvasSkip = NewSkip(canvas, intro.SkipClickAction);
        }

        // The book (one page text a paper, the right hot spot), the skip group and a clip a paper.
        private static void LevelCutScene()
        {
            Transform canvas = NewScene();
            GameObject bookObject = Build.NewUi("Book", canvas, 0, 0, 1400, 800);
            BookPro book = bookObject.AddComponent<BookPro>();
            AutoFlip flip = bookObject.AddComponent<AutoFlip>();
            // The hot spot covers the book's right half: centred 350 right of the middle and 700
            // wide in a 1400-wide book.
            Build.NewUi("RightHotSpot", bookObject.transform, 350, 0, 700, 800);
            GameObject sequence = Build.NewObject("LevelCutScene");
            sequence.AddComponent<AudioSource>();
            LevelCutScene cutScene = sequence.AddComponent<LevelCutScene>();
            cutScene.Book = book;
            cutScene.BookFlip = flip;
            // Eleven pages, each with the voice clip of the same index: Page0 with voice_0, up to
            // Page10 with voice_10.
            cutScene.PageText = new TextMeshProUGUI[11];
            cutScene.VoiceOver = new AudioClip[11];
            for (int i = 0; i < 11; i++)
            {
                cutScene.PageText[i] = Build.NewText("Page" + i, bookObject.transform, "", 0, 0, 600, 700);
                cutScene.VoiceOver[i] = NewClip("voice_" + i);
            }
            cutScene.SkipCanvasGroup = NewSkip(canvas, cutScene.SkipClickAction);
        }

        // The paged story (its text shown as a Localize component would) and the main-screen button.
        private static void Ending()
        {
            Transform canvas = NewScene();
            GameObject ending = Build.NewObject("GameEnding");
            GameEnding gameEnding = ending.AddComponent<GameEnding>();
            StoryLine storyLine = ending.AddComponent<StoryLine>();
            // The text starts as the term Interface/Cutscene01 resolved through Build.Term.
            storyLine.StoryText = Build.NewText("StoryText", canvas, Build.Term("Interface/Cutscene01"), 0, 100, 1200, 600);
            storyLine.NextSceneName = Scenes.Reset;
            // NextButton pages the story through storyLine.NextStoryPage, while MainScreenButton
            // calls gameEnding.MainScreen.
            Build.NewButton("NextButton", canvas, "button_next", null, storyLine.NextStoryPage, 700, -400, 120, 120);
            Build.NewButton("MainScreenButton", canvas, "button_red", null, gameEnding.MainScreen, -700, -400);
        }

        private static Transform NewScene()
        {
            Build.NewCamera();
            return Build.NewCanvas("Canvas");
        }

        // The skip group with its button "SkipButton", which the script finds under the group.
        private static CanvasGroup NewSkip(Transform canvas, UnityAction skip)
        {
            GameObject group = Build.NewUi("Skip", canvas, 800, -450, 200, 80);
            Build.NewButton("SkipButton", group.transform, "button_skip", null, skip, 0, 0, 200, 80);
            // The CanvasGroup sits on the group object, so its settings also cover the SkipButton
            // child.
            return group.AddComponent<CanvasGroup>();
        }

        private static AudioClip NewClip(string name)
        {
            // The clip carries only a name; no sample data is set here.
            return new AudioClip { name = name };
        }
    }
}

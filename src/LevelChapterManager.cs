/*
 * Fills a chapter's level-selection tiles from the player's saved chapter data and opens or closes
 * that chapter view. Start shrinks and repositions the layout on screens with an aspect below 1.4.
 * SetChapter works out the chapter's first global level number and matches each tile to a level
 * record by that number. It then formats the best time and the localized name, records the
 * selected chapter and starts every tile's particles. CloseChapterLevels reverses these steps and
 * asks the chapter manager to close the chapter.
 */
using MicroUI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LevelChapterManager : MonoBehaviour
{
    public LevelChapterItem[] Items;
    public Button BackButton;   
    public ThumbMapScriptableObject ThumbMap;

    [Range(1, 10)] public int ChapterNumber = 1;

    void Start()
    {
        // An aspect below 1.4 catches screens such as 4:3 (1.33), while 16:9 (1.78) keeps the
        // scene's own layout.
        if (Camera.main.aspect < 1.4f)
        {
            var chapterWrapper = GameObject.Find("ChapterWrapper");
            if (chapterWrapper)
            {
                chapterWrapper.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 768);

                var grid = chapterWrapper.GetComponent<GridLayoutGroup>();
                if (grid)
                {
                    grid.cellSize = new Vector2(230, 200);
                    grid.spacing = new Vector2(0, 0);
                }
            }
            
            
            var innerWrapper = GameObject.Find("InnerWrapper");
            if (innerWrapper)
            {
                innerWrapper.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                innerWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 25);
            }
        }
    }

    public void SetChapter(int chapter)
    {
        var start = 1;
        if (chapter > 1)
        {
            // Levels are numbered globally across chapters; if TotalChaptersLevels were 12,
            // chapter 3 would start at 12 * 2 + 1 = 25.
            start = ChapterManager.TotalChaptersLevels * (chapter - 1) + 1;
        }
        
        var levels = Toolbox.Instance.ChapterManager.GetPlayerChapter(chapter).Levels.ToArray();

        for (var i = 0; i < Items.Length; i++)
        {
            // Falls back to the first record when no level matches start, so an unmatched tile
            // repeats levels[0]; an empty Levels list throws here.
            var levelData = levels[0];
            for (var j = 0; j < levels.Length; j++)
            {
                if (levels[j].Level == start)
                {
                    levelData = levels[j];
                    break;
                }
            }
            
            var stars = 0;
            if (levelData.Completed)
            {
                stars = levelData.Stars;
            }

            var timeSpan = System.TimeSpan.FromSeconds(levelData.Seconds);
            var microTime = timeSpan.ToString("mm\\:ss");
            // At one hour or more the format gains hours; for example, 3725 s shows 01:02:05
            // instead of 02:05.
            if (levelData.Seconds >= 60 * 60)
            {
                microTime = timeSpan.ToString("hh\\:mm\\:ss");
            }
            
            
            // Zero-padded to three digits to build the term key, so level 7 looks up
            // Levels/Level007.
            var l = levelData.Level.ToString("000");                
            var levelDisplay = I2.Loc.LocalizationManager.GetTermTranslation("Levels/Level" + l);
            microTime = I2.Loc.LocalizationManager.GetTermTranslation("Interface/BestTime") + ": " + microTime;
            
            // The thumbnail array is indexed by level minus one, so it needs an entry for every
            // global level number shown.
            Items[i].Setup(levelData.Completed, levelData.Locked, chapter, levelData.Level, microTime, levelDisplay, ThumbMap.LevelThumbs[levelData.Level - 1], stars);
            
            start++;
        }

        BackButton.interactable = true;
        
        Toolbox.Instance.SelectedChapter = chapter;

        // Particles start only after every tile has been set up.
        for (var i = 0; i < Items.Length; i++)
        {
            Items[i].StartParticlesEffect();
        }
    }

    public void CloseChapterLevels()
    {
        for (var i = 0; i < Items.Length; i++)
        {
            Items[i].StopParticlesEffect();
        }
        
        BackButton.interactable = false;
        
        Toolbox.Instance.SelectedChapter = 0;
        
        Toolbox.Instance.ChapterManager.CloseChapter();
    }
}

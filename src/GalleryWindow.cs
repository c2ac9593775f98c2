/*
 * Drives the gallery for the case page shown by the scroll snap. It fills picture slots with real
 * level images up to the number of completed levels, and sets a localized case title. Opening the
 * window resets the scroll content, loads the active profile's normal-mode chapters and shows page
 * 0; closing it empties every image. The scroll snap reports page changes through ChangeCase. A
 * chapter's Number and a case's CaseNumber are both one above the zero-based page.
 */
using I2.Loc;
using MicroUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GalleryWindow : MonoBehaviour
{
    /// <summary>
    /// This list is empty until LoadPlayer copies the profile's chapters in, and ClearAllLevels
    /// empties it again.
    /// </summary>
    internal List<PlayerChapter> PlayerChapters = new List<PlayerChapter>();
    public ScrollSnapGallery ScrollSnap;
    public Text CaseTitleText;
    public Sprite EmptySprite;
    public Sprite[] CasesSprites;
    public GalleryCase[] Cases;

    /// <summary>
    /// -1 means no page has been handled yet.
    /// </summary>
    private int _page = -1;
    /// <summary>
    /// WindowAction resets the content's horizontal offset to this value on both open and close.
    /// </summary>
    private const float StartPos = 5060;
    public RectTransform ContentRect;

    public RectTransform TooltipRectTransform;
    public CanvasGroup TooltipCanvasGroup;
    public Text TooltipText;

    private void OnDestroy() {
        // Unsubscribing removes the handler that Awake added, so the scroll snap stops calling
        // into a destroyed window.
        ScrollSnap.onPageChange -= ChangeCase;
    }

    private void Awake() {
        ScrollSnap.onPageChange += ChangeCase;
        // The default overload collects only active children.
        Cases = GetComponentsInChildren<GalleryCase>();
    }

    private void Start() {
        ClearAllLevels();
    }

    private void ChangeCase(int currentPage) {
        // A repeat of the last reported page is skipped. ChangeCaseAction called from WindowAction
        // does not update _page.
        if (_page == -1 || _page != currentPage) {
            _page = currentPage;
            ChangeCaseAction(currentPage);
        }
    }

    private void ChangeCaseAction(int page) {
        PlayerChapter playerChapter = null;
        // There is no break, so if two chapters share a number, the last one is used.
        for (int i = 0; i < PlayerChapters.Count; i++) {
            PlayerChapter p = PlayerChapters[i];
            if (p.Number == page + 1) {
                playerChapter = p;
            }
        }

        // With no matching chapter, the slots and the title stay as they were.
        if (playerChapter == null) {
            return;
        }

        // This counts completed levels regardless of their positions: completed levels 1 and 3
        // still reveal slots 0 and 1.
        int levelsUnlocked = 0;
        GalleryCase galleryCaseFinded = null;
        for (int i = 0; i < Cases.Length; i++) {
            GalleryCase c = Cases[i];
            if (page == (c.CaseNumber - 1)) {
                galleryCaseFinded = c;
                List<PlayerLevel> levels = playerChapter.Levels;
                for (int j = 0; j < levels.Count; j++) {
                    if (levels[j].Completed) {
                        levelsUnlocked += 1;
                    }
                }
            }
        }

        if (galleryCaseFinded != null) {
            // Example: if TotalChaptersLevels were 10, page 2 would take slot i's image from
            // CasesSprites[20 + i].
            int levelSpriteIndex = page * ChapterManager.TotalChaptersLevels;
            for (int i = 0; i < galleryCaseFinded.GalleryLevelItems.Length; i++) {
                GalleryLevelItem item = galleryCaseFinded.GalleryLevelItems[i];
                // Slot i is revealed when i is less than levelsUnlocked, so 3 completed levels
                // reveal slots 0 to 2.
                if ((levelsUnlocked - 1) >= i) {
                    Sprite realImage = CasesSprites[levelSpriteIndex + i];
                    item.SetSprite(realImage);
                }
                else {
                    item.SetSprite(EmptySprite);
                }
            }
        }

        string caseName = LocalizationManager.GetTermTranslation("Case/CaseName" + (page + 1));
        string casePrefix = LocalizationManager.GetTermTranslation("CaseList/CasePrefix");
        string extraText = " #";
        // The language is matched by a substring of its name, and any unlisted language keeps "
        // #".
        if (LocalizationManager.CurrentLanguage.Contains("German")) {
            extraText = " Nr.";
        }
        else if (LocalizationManager.CurrentLanguage.Contains("Spanish")) {
            extraText = " nº";
        }
        else if (LocalizationManager.CurrentLanguage.Contains("French")) {
            extraText = " n°";
        }
        else if (LocalizationManager.CurrentLanguage.Contains("Italian")) {
            extraText = " n°";
        }
        else if (LocalizationManager.CurrentLanguage.Contains("Dutch")) {
            extraText = " Nr.";
        }

        // Example: on page 2 in German, the first line is the prefix followed by " Nr.3", and the
        // case name goes on the second line.
        CaseTitleText.text = casePrefix + extraText + (page + 1) + '\n' + caseName;
    }

    private void ClearAllLevels() {
        PlayerChapters.Clear();
        for (int i = 0; i < Cases.Length; i++) {
            GalleryCase c = Cases[i];
            // With includeInactive set, hidden images are reset too. Every Image under the case is
            // reset, not only the level slots.
            Image[] images = c.GetComponentsInChildren<Image>(true);

            for (int j = 0; j < images.Length; j++) {
                Image img = images[j];
                img.sprite = EmptySprite;
            }
        }
    }

    private void WindowAction(bool open) {
        // The content is reset before either branch runs, so each open and close starts from the
        // same offset.
        ContentRect.anchoredPosition = new Vector2(StartPos, 0);

        if (open) {
            LoadPlayer();
            ChangeCaseAction(0);
        }
        else {
            ClearAllLevels();
        }
    }

    private void LoadPlayer() {
        PlayerProfile playerProfile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        // Without an active profile or a chosen mode, PlayerChapters keeps its previous contents,
        // which are empty after a close.
        if (playerProfile != null && playerProfile.GameModeChoosen) {
            // Copying into a new list means a later Clear leaves the profile's own list untouched.
            PlayerChapters = new List<PlayerChapter>(playerProfile.ModeNormal);
        }
    }
}

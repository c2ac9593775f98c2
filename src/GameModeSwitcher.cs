/*
 * Shows a tutorial overlay when chapter 1 level 1 is selected and fades UI groups with DOTween.
 * Start caches the profile's mode flag and the optional stars group. CloseTutorial hides the
 * overlay and, if no mode was chosen, hides the in-game UI and opens this object's window until
 * GameModeChoosen fades it back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class GameModeSwitcher : MonoBehaviour
{
    public CanvasGroup CanvasInGameUI;
    public CanvasGroup CanvasTutorial;
    public GameManager GameManager;

    private bool _gameModeChoosen;
    private CanvasGroup _canvasTutorialStars;
    
    private void Awake()
    {
        // Sizes the black panel to the screen size so it covers the whole view behind the
        // tutorial.
        CanvasTutorial.transform.Find("BlackPanel").
            GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    private void Start()
    {
        var profile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        
        //get reference to the tutorial stars
        var canvasTutorialStars = GameObject.Find("CanvasFirstLevel/TutorialStars");
        // The stars group is optional; if it is not found, the field stays null and both stars
        // fades are skipped.
        if (canvasTutorialStars)
        {
            _canvasTutorialStars = canvasTutorialStars.GetComponent<CanvasGroup>();
        }

        _gameModeChoosen = profile.GameModeChoosen;

        if (Toolbox.Instance.SelectedChapter == 1 && Toolbox.Instance.SelectedLevel == 1)
        {
            GameManager.TutorialDisplayed = true;

            CanvasTutorial.gameObject.SetActive(true);
            // Last sibling draws above the other children of its parent.
            CanvasTutorial.GetComponent<RectTransform>().SetAsLastSibling();
        }
    }

    public void GameModeChoosen()
    {
        CanvasInGameUI.DOFade(1f, 0.2f);
    }

    public void CloseStarsTutorial()
    {
        if (_canvasTutorialStars)
        {
            _canvasTutorialStars.DOFade(0f, 0.1f);
        }
    }

    public void CloseTutorial()
    {
        // Deactivation and the flag reset wait until the 0.2-second fade ends.
        CanvasTutorial.DOFade(0f, 0.2f).OnComplete(() =>
        {
            CanvasTutorial.gameObject.SetActive(false);
            GameManager.TutorialDisplayed = false;
        });

        if (_canvasTutorialStars)
        {
            _canvasTutorialStars.DOFade(1f, 0.6f).SetDelay(2f);
        }

        if (!_gameModeChoosen)
        {
            CanvasInGameUI.alpha = 0;
            GetComponent<MicroUI.MicroUIWindow>().SetWindowState(true);
        }
    }
}

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level slot inside a chapter. Awake finds the curtains, play button, thumbnail and info panel
/// by fixed child paths. Setup then resets them and shows one of three looks: completed (thumbnail,
/// stars, name, best time), unlocked (play button) or locked (curtains). Opened gates ClickAction,
/// which passes LevelNumber to the chapter manager. Hovering tweens the play-button glow and shows
/// level info on completed slots.
/// </summary>
public class LevelChapterItem : MonoBehaviour
{
    internal int ChapterNumber;
    internal int LevelNumber;
    public bool Opened;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public TMPro.TextMeshProUGUI LevelDisplay;
    public TextMeshProUGUI LevelName;
    public TextMeshProUGUI BestTime;
    internal GameObject Played;
    internal Image Thumb;
    internal GameObject Play;
    internal Image PlayAdditiveEffect;

    internal RectTransform LeftCurtain;
    internal RectTransform RightCurtain;

    internal ParticleSystem Particles;

    internal GameObject InfoLevel;

    private void Awake()
    {
        // These paths must match the prefab hierarchy. If a child is missing, Find returns null
        // and the GetComponent or gameObject access throws.
        LeftCurtain = transform.Find("Curtains/LeftCurtain").GetComponent<RectTransform>();
        RightCurtain = transform.Find("Curtains/RightCurtain").GetComponent<RectTransform>();
        Play = transform.Find("Play").gameObject;
        PlayAdditiveEffect = transform.Find("Play/PlayBtnAdditive").GetComponent<Image>();
        Particles = GetComponentInChildren<ParticleSystem>(true);
        Played = transform.Find("Played").gameObject;
        Thumb = transform.Find("Played/Thumb").GetComponent<Image>();
        InfoLevel = transform.Find("Played/Thumb/InfoLevel").gameObject;
    }

    public void Start()
    {
        // The info panel starts hidden; MouseOverAction reveals it for completed slots.
        InfoLevel.SetActive(false);
        LevelName.text = "";
        BestTime.text = "";
    }

    /// <summary>
    /// internalLevelNumber is the id sent to PlaySelectedLevel. The label shows a display number
    /// from the chapter manager instead, so chapter 3 with display number 2 reads "3 - 2". Locked,
    /// uncompleted slots keep an empty label.
    /// </summary>
    public void Setup(bool completed,bool locked, int chapterNumber ,int internalLevelNumber, string bestTimeString,string levelName, Sprite thumbSprite, int stars=0)
    {
        ChapterNumber = chapterNumber;
        LevelNumber = internalLevelNumber;
        LevelDisplay.text = "";

        if (completed || !locked)
        {
            int levelDisplayNumber = Toolbox.Instance.ChapterManager.GetNextDisplayLevelOfCase(ChapterNumber,LevelNumber);
            string displayText = ChapterNumber + " - " + levelDisplayNumber;
            LevelDisplay.text = displayText;
        }

        Thumb.sprite = thumbSprite;

        // Every part is switched off first so the chosen state below starts from a known look,
        // even when Setup runs again on the same item.
        Play.SetActive(false);
        Played.SetActive(false);
        
        LeftCurtain.gameObject.SetActive(false);
        RightCurtain.gameObject.SetActive(false);

        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);

        // Only values 1 to 3 light stars. Zero, negative or larger counts leave all three hidden.
        if (stars > 0)
        {
            switch (stars)
            {
                case 1:
                    Star1.SetActive(true);
                    break;
                case 2:
                    Star1.SetActive(true);
                    Star2.SetActive(true);
                    break;
                case 3:
                    Star1.SetActive(true);
                    Star2.SetActive(true);
                    Star3.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        // A completed slot counts as opened even when locked is true, because the completed branch
        // overrides this value.
        Opened = !locked;

        if (completed)
        {
            Played.SetActive(true);
            SetChapterItemPlayed();
            Opened = true;
            LevelName.text = levelName;
            BestTime.text = bestTimeString;
        }
        else if (!locked)
        {
            SetChapterItemPlayReady();
        }
        else
        {
            SetChapterItemLocked();
        }
    }

    public void ClickAction()
    {
        if (!Opened) return;

        MasterAudio.PlaySound("ui_mouse_click");
        Toolbox.Instance.ChapterManager.PlaySelectedLevel(LevelNumber);
    }

    public void MouseOverAction()
    {
        MasterAudio.PlaySound("ui_mouse_over");
        // Killing the running tween first stops a quick hover-out from leaving two fades competing
        // over the glow's alpha.
        PlayAdditiveEffect.DOKill();
        PlayAdditiveEffect.DOFade(1,0.3f).SetEase(DG.Tweening.Ease.OutQuint);
        // activeInHierarchy is true only when Played is active, which Setup arranges for completed
        // levels.
        if(Played.activeInHierarchy) InfoLevel.SetActive(true);
    }

    public void MouseOutAction()
    {
        PlayAdditiveEffect.DOKill();
        PlayAdditiveEffect.DOFade(0,0.1f).SetEase(DG.Tweening.Ease.InCubic);
        if (InfoLevel.activeInHierarchy) InfoLevel.SetActive(false);
    }

    private void SetChapterItemPlayed()
    {
        LeftCurtain.gameObject.SetActive(false);
        RightCurtain.gameObject.SetActive(false);
        Played.gameObject.SetActive(true);
        Played.gameObject.SetActive(true);
    }

    private void SetChapterItemPlayReady()
    {
        LeftCurtain.gameObject.SetActive(false);
        RightCurtain.gameObject.SetActive(false);
        Played.gameObject.SetActive(false);
        Play.gameObject.SetActive(true);
    }

    private void SetChapterItemLocked()
    {
        LeftCurtain.gameObject.SetActive(true);
        RightCurtain.gameObject.SetActive(true);
    }

    public void StopParticlesEffect()
    {
        Particles.Stop();
        Particles.gameObject.SetActive(false);
    }

    public void StartParticlesEffect()
    {
        // Starts the particles after 0.3 s. Invoke calls the method by name, so renaming
        // PlayParticlesEffect breaks this call without any compile error.
        Invoke("PlayParticlesEffect", 0.3f);
    }

    private void PlayParticlesEffect()
    {
        Particles.gameObject.SetActive(true);
        Particles.Play();
    }

    public void Close()
    {
        Opened = false;
        // Close and Open only move the curtains: anchored x is 0 when closed and ±45 when open.
        // Whether the curtains are visible at all is set by Setup.
        LeftCurtain.anchoredPosition = new Vector2(0,0);
        RightCurtain.anchoredPosition = new Vector2(0,0);
    }

    public void Open()
    {
        Opened = true;
        LeftCurtain.anchoredPosition = new Vector2(-45f, 0);
        RightCurtain.anchoredPosition = new Vector2(45f, 0);
    }
}

/*
 * Manages two charged tools, a wand and a bomb. Fill values from 0 to 1 drive the HUD fill images
 * each frame, and each button is enabled only when its fill reaches 1. Choosing a tool sets
 * GameManager.CurrentClickMode and shows an icon that follows the mouse. ToolUsed empties that
 * tool's fill and returns to GAME mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolManager : MonoBehaviour
{
    public Image FollowCursorImage;
    public RectTransform FollowCursorTransform;
    public Button WandButton;
    public Button BombButton;
    public Sprite WandImage;
    public Sprite BombImage;

    public Image BombHUDImage;
    public Sprite BombHUDSprite;
    public Sprite BombHUDSpriteFull;
    public Image WandFillImage;
    public Image BombFillImage;

    public GameObject WandFilling;
    public GameObject WandFilled;
    
    public Transform WandSparkDestination;
    public Transform BombSparkDestination;
    
    [Range(0,1)] public float WandFill;
    [Range(0,1)] public float BombFill;

    private Transform _cursor;
    private ClickMode _mode;
    private Canvas _cursorCanvas; 

    /// <summary>
    /// Found in Start. RemoveToolMode, called at the end of Start, depends on it already being set.
    /// </summary>
    private GameManager _gameManager;

    private void Start()
    {
        _cursorCanvas = FollowCursorImage.GetComponentInParent<Canvas>();

        _gameManager = FindObjectOfType<GameManager>();

        RemoveToolMode();
    }

    public void ChangeClickModeToWand()
    {
        Debug.Log("ChangeClickModeToWand");
        ChangeClickMode(ClickMode.TOOL_WAND);
        FollowCursorImage.sprite = WandImage;
        // SetNativeSize sizes the icon to the sprite's pixel dimensions.
        FollowCursorImage.SetNativeSize();
        FollowCursorImage.enabled = true;
    }

    public void ChangeClickModeToBomb()
    {
        Debug.Log("ChangeClickModeToBomb");
        ChangeClickMode(ClickMode.TOOL_BOMB);
        FollowCursorImage.sprite = BombImage;
        FollowCursorImage.SetNativeSize();
        FollowCursorImage.enabled = true;
    }

    public void RemoveToolMode()
    {
        ChangeClickMode(ClickMode.GAME);
        FollowCursorImage.sprite = null;
        FollowCursorImage.SetNativeSize();
        FollowCursorImage.enabled = false;
        _gameManager.CurrentClickMode = ClickMode.GAME;
    }

    public void ChangeClickMode(ClickMode mode)
    {
        _gameManager.CurrentClickMode = mode;
    }

    private void Update()
    {
        WandFillImage.fillAmount = WandFill;
        BombFillImage.fillAmount = BombFill;

        // The check uses >= because fills can pass 1. Five FillTool calls give 1.25.
        WandButton.interactable = WandFill >= 1;
        BombButton.interactable = BombFill >= 1;

        if (_gameManager.CurrentClickMode != ClickMode.GAME)
        {
            Vector2 localPoint;

            // Converts the mouse's screen position into canvas-local space through the canvas
            // camera, then back to world space. The offset (0.7, -0.3) places the icon just right
            // of and below the pointer.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_cursorCanvas.transform as RectTransform, Input.mousePosition, _cursorCanvas.worldCamera, out localPoint);
            FollowCursorTransform.position = _cursorCanvas.transform.TransformPoint(localPoint) + new Vector3(0.7f, -0.3f,0);
        }
    }

    /// <summary>
    /// Each call adds a fixed 0.25 to the chosen tool, so four calls fill it: 0, 0.25, 0.5, 0.75,
    /// 1.
    /// </summary>
    public void FillTool(ClickMode toolMode, float amount)
    {
        if (toolMode == ClickMode.TOOL_WAND)
        {
            WandFill += 0.25f;
        }
        else if (toolMode == ClickMode.TOOL_BOMB)
        {
            BombFill += 0.25f;
        }

        UpdateBombSprite();
        UpdateWandObjects();
    }

    /// <summary>
    /// Using a tool empties only that tool, leaves tool mode and refreshes both HUD indicators.
    /// </summary>
    public void ToolUsed(ClickMode toolMode)
    {
        if (toolMode == ClickMode.TOOL_WAND)
        {
            WandFill = 0;
        }
        else if (toolMode == ClickMode.TOOL_BOMB)
        {
            BombFill = 0;
        }
        RemoveToolMode();
        UpdateBombSprite();
        UpdateWandObjects();
    }

    private void UpdateBombSprite()
    {
        BombHUDImage.sprite = BombFill >= 1 ? BombHUDSpriteFull : BombHUDSprite;
    }
    
    private void UpdateWandObjects()
    {
        WandFilling.SetActive(WandFill < 1);
        WandFilled.SetActive(WandFill >= 1);
    }
}

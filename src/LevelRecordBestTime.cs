/*
 * Shows a best-time tooltip above a hovered footprint of a completed level, and hides it on
 * request. Display takes the footprint from the pointer raycast and gets the level index from the
 * object's name. It then looks up that level's Seconds in the selected chapter and formats them as
 * minutes and seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using I2.Loc;
using MicroUI;

public class LevelRecordBestTime : MonoBehaviour {

    public Text Record;

    private RectTransform _rt;
    private CanvasGroup _canvas;
    private bool _hidden;
    /// <summary>
    /// While true, Display ignores further calls until Hide clears it.
    /// </summary>
    private bool _anim;


    void Awake()
    {
        _rt = GetComponent<RectTransform>();
        _canvas = GetComponent<CanvasGroup>();
        _hidden = true;
        _anim = false;
    }

    public void Display(BaseEventData eventData) {
        if (_anim) return;
        PointerEventData data = eventData as PointerEventData;
        if (data != null) {
            GameObject currentObject = data.pointerCurrentRaycast.gameObject;
            FootprintLevel rf = currentObject.GetComponent<FootprintLevel>();
            if (rf.Completed) {
                List<PlayerLevel> levels = Toolbox.Instance.ChapterManager.GetLevelsFromCase(Toolbox.Instance.SelectedChapter);
                // The name must be "Foot" plus a 1-based index in level order, for example "Foot3"
                // reads levels[2].
                int n = int.Parse(currentObject.name.Replace("Foot", ""));
                int seconds = levels[n-1].Seconds;
                // Example: 125 seconds gives "2:05".
                Record.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
                RectTransform trr = currentObject.GetComponent<RectTransform>();
                // Places the tooltip 40 units above the footprint.
                _rt.position = trr.position + new Vector3(0, 40, 0);
                _hidden = false;
                _anim = true;
                _canvas.DOFade(1f, 0.1f);
            }
        }
    }
	
    public void Hide() {
        _hidden = true;
        _anim = false;
        // Hides the tooltip at once, with no fade.
        _canvas.alpha = 0;
    }
}

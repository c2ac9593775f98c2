/*
 * Backs the reopen dialog for a solved case. A case entry stores itself in SelectionItemCase when
 * it opens the dialog. ReopenCaseAction then marks that case open, refreshes the entry and saves
 * the profiles.
 */
using DG.Tweening;
using MicroUI;
using UnityEngine;
using UnityEngine.UI;

public class ReopenCaseWindow : MonoBehaviour {

    internal ChapterManager                 ChapterManager;
    /// <summary>
    /// Cleared at the end of ReopenCaseAction, so it must be set again before each use.
    /// </summary>
    internal SelectionItemCase              SelectionItemCase;
    private MicroUIProfileManager           _pm;

    private void Awake()
    {
        ChapterManager          = FindObjectOfType<ChapterManager>();
        _pm                     = FindObjectOfType<MicroUIProfileManager>();
    }
	
	public void ReopenCaseAction ()
    {
        PlayerChapter cCase                 = ChapterManager.GetPlayerChapter(SelectionItemCase.Number);
        ChapterManager.SetCaseStatus(SelectionItemCase.Number, CaseStatus.OPEN);
        SelectionItemCase.UpdateSettings(SelectionItemCase.Number);
        // Saving after the status change makes the reopened state persist in the profiles.
        _pm.SaveProfiles();
        SelectionItemCase = null;
    }
}

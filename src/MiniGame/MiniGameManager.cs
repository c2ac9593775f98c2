/*
 * Runs a turn-based chase on a node board: the player clicks a linked node to move, and on the
 * killer's turn the killer moves each frame to the free linked node farthest from the player.
 * Awake sets up the board, the pieces and the blocked-node sprites, and resets the static flags.
 * MovePieceTo tweens whichever piece owns the turn. When the tween ends, it checks for a capture
 * and chapter progress, then either plays the jail sequence or hands the turn to the other piece.
 * The static SomeOneIsMoving and SoundPlaying flags stop a second move or footstep sound from
 * starting while one is running.
 */
#region

using DarkTonic.MasterAudio;
using MicroUI;
using System.Collections;
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = Tools.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#endregion

namespace MiniGame {

public class MiniGameManager : MonoBehaviour {

#region variaveis publicas

public Button       MenuButton;
public CanvasGroup  MenuCanvasGroup;
public Button       RestartButton;
public Button       PlaceBlockButton;
public Text         PlaceBlockButtonTextCount;
public GameObject   EffectJail;
public RectTransform FeedbackDialog;
public TextTypeWritter TextTypeWritter;

[Space]
public MiniGamePlayer Player;
public MiniGamePlayer Killer;

[Space]
public Sprite[] BlockSprite;
public Sprite   NodeOver;
public Sprite   Badge;

[Space]
public GameObject[] Boards;

[Space]
public static bool SoundPlaying;
public static bool SomeOneIsMoving;
public static bool KillerJailed;
#endregion

private bool _canBlock = true;
/// <summary>
/// Clicks are accepted only when the turn flag allows them and neither piece is mid-move; the
/// setter writes only the turn flag.
/// </summary>
internal bool CanClick { get => _canClick && !Player.Busy && !Killer.Busy; set => _canClick = value; }
private bool _canClick;
private SpriteRenderer _playerRenderer;
private SpriteRenderer _killerRenderer;
private MiniGameNode[] _nodeList;

private Type _currentTurn;

/// <summary>
/// Setting the turn also sets the click flag, so input stays off during the killer's turn.
/// </summary>
public Type CurrentTurn {
	get => _currentTurn;
	set {
		_currentTurn = value;
		_canClick = _currentTurn == Type.PLAYER;
	}
}

private void Awake() {
	// A board already in the scene is used as is; otherwise SelectedChapter counts from 1 here, so
	// chapter 2 loads Boards[1].
	if (FindObjectsOfType<MiniGameBoard>().Length == 0) {
		int index = Toolbox.Instance.SelectedChapter;
		GameObject go = Instantiate(Boards[index - 1], Vector3.zero, Quaternion.identity);
		if (go) {
			go.name = Boards[index - 1].name;
			LoadPlayers();
		}
	}
	else {
		LoadPlayers();
	}
	_playerRenderer = Player.GetComponent<SpriteRenderer>();
	_killerRenderer = Killer.GetComponent<SpriteRenderer>();
	// Nodes are gathered after any board is instantiated, so the new board's nodes are included.
	_nodeList       = FindObjectsOfType<MiniGameNode>();
	{ // Strat - ajustar os nodos bloqueados nos levels
		for (int i = 0; i < _nodeList.Length; i++) {
			if (_nodeList[i].Blocked) {
				SpriteRenderer spr = _nodeList[i].GetComponent<SpriteRenderer>();
				spr.enabled = true;
				spr.color   = Color.white;
				// The integer Random.Range excludes its upper bound, so any sprite in BlockSprite
				// can be picked.
				spr.sprite  = BlockSprite[Random.Range(0, BlockSprite.Length)];
			}
		}
	} // End
	RestartVariables();
}

/// <summary>
/// Essa função é usada para resetar as variaveis toda vez que trocar de fase,
/// do contrario, algumas variaveis static vão continuar True e irão interferir na jogabilidade
/// </summary>
private void RestartVariables() {
	SoundPlaying     = false;
	SomeOneIsMoving  = false;
	KillerJailed     = false;
	_canBlock        = true;
	_canClick        = true;
	GameManager.EscMenuLocked = false;
}
private void LoadPlayers() {
	foreach (MiniGamePlayer player in FindObjectsOfType<MiniGamePlayer>()) {
		player.Load();
	}
}
private void Update() {
	// The piece higher on screen is drawn behind: with the player at y 2 and the killer at y 1,
	// the killer gets order 6 and covers the player.
	if (_playerRenderer.transform.position.y > _killerRenderer.transform.position.y) {
		_playerRenderer.sortingOrder = 5;
		_killerRenderer.sortingOrder = 6;
	}
	else {
		_playerRenderer.sortingOrder = 6;
		_killerRenderer.sortingOrder = 5;
	}
	// After a capture, the block button and the killer logic are no longer updated.
	if (!KillerJailed) {
		// inicia o Jogo, poder bloquear
		if (CurrentTurn == Type.PLAYER && CanClick && _canBlock)
			PlaceBlockButton.interactable = true;
		else
			PlaceBlockButton.interactable = false;

		if (CurrentTurn == Type.KILLER) {
			var kNode = Killer.CurrentNode.EnabledPath;
				MiniGameNode targetNode = null;
				float disMin = 0;
				// Skipping blocked nodes and the player's node, the largest distance to the player
				// wins; with candidates at 1.5 and 3.0, the 3.0 node is chosen.
				for (int i = 0; i < kNode.Count; i++) {
					GameObject    currentGO      = kNode[i];
					MiniGameNode candidatesEntry = currentGO.GetComponent<MiniGameNode>();
					
					if (!candidatesEntry.Blocked && candidatesEntry != Player.CurrentNode) {
						float distanceToTarget = Vector2.Distance(currentGO.transform.position, Player.transform.position);
						if (!targetNode) {
							targetNode = currentGO.GetComponent<MiniGameNode>();
							disMin     = distanceToTarget;
						}
						else if (distanceToTarget > disMin) {
							targetNode = currentGO.GetComponent<MiniGameNode>();
							disMin     = distanceToTarget;
						}
					}
				}
				// This runs every frame of the killer's turn, so SomeOneIsMoving keeps a new tween
				// from starting while one is running.
				if (!SomeOneIsMoving && targetNode)
					MovePieceTo(targetNode);
				
				// With no free neighbour, the killer gives up its move and the turn returns to the
				// player, with the move and sound flags cleared.
				if (!targetNode) {
					Killer.Busy = false;
					CanClick = true;
					CurrentTurn = Type.PLAYER;
					SoundPlaying =  false;
					SomeOneIsMoving = false;
				}
			return;
		}
	}
}
public void MovePieceTo(MiniGameNode targetNode) {
	SomeOneIsMoving = true;
	if (!SoundPlaying) {
		SoundPlaying = true;
		MasterAudio.PlaySound("foots");
	}
	// The target keeps the node's x and y, with z set to 0.
	Vector3 targetPosition = new(targetNode.transform.position.x, targetNode.transform.position.y);
	Vector3 startPos       = Player.transform.position;
	if (CurrentTurn == Type.KILLER) {
		startPos = Killer.transform.position;
	}
	// The piece is chosen by CurrentTurn, not by the node, so the turn must already be right when
	// this is called.
	MiniGamePlayer piece = CurrentTurn == Type.KILLER ? Killer : Player;
	Tween.ValueTo(piece.gameObject, startPos, targetPosition, 0.5f, pos => piece.transform.position = pos, () => {
		piece.CurrentNode = targetNode;
		piece.Busy        = false;
		SomeOneIsMoving   = false;
		SoundPlaying      = false;
		// The capture check runs before the turn swap, so a capture ends play instead of passing
		// the turn.
		CheckFinish();
		if (KillerJailed) {
			StartCoroutine(CoTriggerPolishments());
			StartCoroutine(CoTriggerFeedbackDialog());
		}
		else
			CurrentTurn = piece.Type == Type.PLAYER ? Type.KILLER : Type.PLAYER;
	});
}
private void CheckFinish() {
	// A capture means both pieces stand on the same node.
	if (Player.CurrentNode == Killer.CurrentNode) {
		RestartButton.interactable = false;
		KillerJailed               = true;
		Toolbox.Instance.ProfileManager.SaveProfiles();
	}
	// This runs after every move: when every level of the chapter is Completed, the last chapter
	// sets GameEnding, otherwise a LOCKED next chapter is opened, so finishing all of chapter 3's
	// levels opens chapter 4.
	int             currentCase   = Toolbox.Instance.SelectedChapter;
	var             levelsOfCase  = Toolbox.Instance.ChapterManager.GetLevelsFromCase(currentCase);
	PlayerChapter   currentChap   = Toolbox.Instance.ChapterManager.GetPlayerChapter(currentCase);
	int             levelsFinish  = 0;
	if (levelsOfCase != null && currentChap != null) {
		for (int i = 0; i < levelsOfCase.Count; i++) {
			if (levelsOfCase[i].Completed)
				levelsFinish++;
		}
		if (levelsFinish == levelsOfCase.Count) {
			if (currentCase == ChapterManager.TotalChapters) {
				//Jogo Finalizado!!!!
				Toolbox.Instance.GameEnding = true;
				return;
			}
			var nextChap  = Toolbox.Instance.ChapterManager.GetPlayerChapter(currentCase + 1);
			if (nextChap    != null && nextChap.Status == CaseStatus.LOCKED) {
				Toolbox.Instance.ChapterManager.SetCaseStatus(currentCase + 1, CaseStatus.OPEN);    // desbloqueando o proximo caso
			}
		}
	}
}

/// <summary>
/// Half a second after the capture, plays the grunt sound and spawns the jail effect at the killer.
/// </summary>
private IEnumerator CoTriggerPolishments() {
	yield return new WaitForSeconds(0.5f);
	MasterAudio.PlaySound("grunt");
	Instantiate(EffectJail, Killer.transform.position, Quaternion.identity);
}
/// <summary>
/// Locks the menu button, waits 1.5 s in total, then moves the dialog to its anchor point and
/// starts the typewriter text.
/// </summary>
private IEnumerator CoTriggerFeedbackDialog() {
	MenuButton.interactable = false;
	yield return new WaitForSeconds(0.5f);
	yield return new WaitForSeconds(1f);
	FeedbackDialog.anchoredPosition = Vector2.zero;
	TextTypeWritter.SetStart();
}
public void ResetIsMiniGame() {
	Toolbox.Instance.IsMiniGame = false;
}

/// <summary>
/// Goes to the ending scene once CheckFinish has set GameEnding, otherwise back to case selection.
/// </summary>
public void BackToCaseSelect() => SceneFader.instance.LoadLevel(Toolbox.Instance.GameEnding ? Scenes.GameEnding : Scenes.SelectCase, false);

/// <summary>
/// Turns the player's current node into an obstacle shown with Badge; _canBlock makes this a
/// one-time action per scene load, and the count text shows that none are left.
/// </summary>
public void PlaceBlockage() {
	MiniGameNode myNode = Player.CurrentNode;
	myNode.Blocked = true;
	myNode.SpriteRenderer.color  = Color.white;
	myNode.SpriteRenderer.sprite = Badge;
	myNode.SpriteRenderer.enabled = true;
	_canBlock = false;
	// The button sounds on the object named Blockage are turned off a tenth of a second later.
	Invoke(nameof(RemoveSoundFromBlockButton), 0.1f);
	PlaceBlockButton.interactable = false;
	PlaceBlockButtonTextCount.text = "x0";
}
private void RemoveSoundFromBlockButton() {
	GameObject.Find("Blockage").GetComponent<EventSounds>().disableSounds = true;
}

/// <summary>
/// Reloading the active scene runs Awake again, which resets the static flags.
/// </summary>
public void RestartCurrentScene() {
	Scene scn = SceneManager.GetActiveScene();
	SceneManager.LoadScene(scn.name);
}

}

} //End of Namespace

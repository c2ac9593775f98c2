/*
 * Makes each board node a click target: when input is allowed and the node is listed in
 * EnabledPath of the player's current node, a click moves the player here. Blocked nodes stay
 * visible and ignore clicks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame {

	public class MiniGameNode : MonoBehaviour {

		internal MiniGameManager MiniGameManager;
		public List<GameObject> EnabledPath = new();
		
		public bool Blocked;
		public bool StartPoint;
		public Type PlayerType;
		internal SpriteRenderer SpriteRenderer;
		

		private void Awake() {
			this.MiniGameManager = FindObjectOfType<MiniGameManager>();
			this.SpriteRenderer = GetComponent<SpriteRenderer>();
			this.SpriteRenderer.color = Color.white;
		}
		
		private void Start() {
			if(!this.Blocked)
				this.SpriteRenderer.enabled = false;
		}

		private void OnMouseDown () {
			if (!this.MiniGameManager || this.Blocked) return;
			this.SpriteRenderer.enabled = false;
			// Busy is set before the move, so CanClick stays false until the tween finishes.
			if (this.MiniGameManager.CanClick && this.MiniGameManager.Player.CurrentNode.EnabledPath.Contains(gameObject)) {
				this.MiniGameManager.Player.Busy = true;
				this.MiniGameManager.MovePieceTo(this);
			}
		}
		private void OnMouseEnter () {
		}

		private void OnMouseExit () {
		}

	}

}                                                      //End of Namespace

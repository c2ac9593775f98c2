using UnityEngine;

namespace MiniGame {

	public enum Type {
		PLAYER,
		KILLER
	}

	/// <summary>
	/// A piece of the mini-game board: the player or the killer.
	/// </summary>
	public class MiniGamePlayer : MonoBehaviour {

		public Type Type;
		public bool Busy;
		public MiniGameNode CurrentNode;

		/// <summary>
		/// Puts the piece on the start node of its own type.
		/// </summary>
		public void Load() {
			foreach (MiniGameNode node in FindObjectsOfType<MiniGameNode>()) {
				if (node.StartPoint && node.PlayerType == Type) {
					CurrentNode = node;
					transform.position = node.transform.position;
				}
			}
		}
	}

}

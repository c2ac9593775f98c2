/*
 * A button for one profile slot. Selecting it clears Selected on every item in the profiles
 * window's shared ProfileItems array, marks itself, and makes its profile active through
 * MicroUIWindowProfilesAction. Each frame, its text color follows Selected, using the highlighted
 * or normal color captured in Start. ResetState blanks the slot and disables it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MicroUI
{
	public class MicroUIProfileNameItem : UnityEngine.UI.Button, ISelectHandler
	{
		ColorBlock _originalColorBlock;
		TextMeshProUGUI _t;
		internal bool Selected;
		private bool _selectBack = true;

		internal MicroUIWindowProfilesAction MicroUIWindowProfilesAction;
		internal PlayerProfile PlayerProfile;
		internal EventSystem EventSystem;
		internal MicroUIProfileNameItem[] ProfileItems;

		private void Awake()
		{
			base.Awake();
			MicroUIWindowProfilesAction = FindObjectOfType<MicroUIWindowProfilesAction>();
			EventSystem = FindObjectOfType<EventSystem>();
			_t = GetComponent<TextMeshProUGUI>();
		}

		public void ResetState()
		{
			Selectable self = GetComponent<Button>();
			_t.text = "";
			self.interactable = false;
			self.colors = _originalColorBlock;
			PlayerProfile = null;
			Selected = false;
		}

		void Start()
		{
			_originalColorBlock = GetComponent<Button>().colors;
			ProfileItems = MicroUIWindowProfilesAction.ProfileItems;
		}

		void Update()
		{
			_t.color = Selected ? _originalColorBlock.highlightedColor : _originalColorBlock.normalColor;
		}

		/// <summary>
		/// Because it is declared with new, this hides Selectable.OnSelect. The class lists
		/// ISelectHandler again, so the event system reaches this method through the interface.
		/// </summary>
		public new void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);

			foreach (var item in ProfileItems)
			{
				item.Selected = false;
			}

			Selected = true;
			MicroUIWindowProfilesAction.SetActiveProfile(PlayerProfile);
		}
	}
}

/*
 * Runs the profiles window. When opened, it fills the PlayerNames slots from the profile manager's
 * list, blanks unused slots, and selects the active profile. It also enables New below five
 * profiles and Delete above one. Selection lives in each slot's MicroUIProfileNameItem.Selected
 * flag, which GetSelected and ConfirmDeleteButtonAction read back to find the profile to show or
 * delete.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MicroUI
{
	public class MicroUIWindowProfilesAction : MonoBehaviour
	{
		public Button NewButton;
		public Button DeleteButton;
		public Button SelectButton;
		public TextMeshProUGUI[] PlayerNames;

		internal MicroUIProfileNameItem[] ProfileItems;
		internal MicroUIProfileManager ProfileManager;
		internal EventSystem EventSystem;
		internal bool Loaded;

		private void Awake()
		{
			ProfileManager = FindObjectOfType<MicroUIProfileManager>();
			EventSystem = FindObjectOfType<EventSystem>();
			ProfileItems = GetComponentsInChildren<MicroUIProfileNameItem>();
		}

		public void CheckProfileCount()
		{
			// For example, with 5 profiles New is disabled, and with 1 profile Delete is disabled,
			// so the count stays between one and five.
			NewButton.interactable = ProfileManager.Profiles.Count < 5;
			DeleteButton.interactable = ProfileManager.Profiles.Count > 1;
		}

        void WindowAction(bool status)
		{
			if (status)
			{
				SetLoaded();
			}
			else
			{
				Loaded = false;
			}
		}

		public void SetLoaded()
		{
			Loaded = true;

			for (var i = 0; i < ProfileManager.Profiles.Count; i++)
			{
				// Slot i shows profile i in list order, and its button is re-enabled after any
				// earlier ResetState.
				PlayerNames[i].text = ProfileManager.Profiles[i].Name;
				PlayerNames[i].GetComponent<Button>().interactable = true;

				PlayerNames[i].GetComponent<MicroUIProfileNameItem>().PlayerProfile = ProfileManager.Profiles[i];
			}

			for (var i = ProfileManager.Profiles.Count; i < PlayerNames.Length; i++)
			{
				// Slots past the last profile are emptied, disabled and unmarked.
				PlayerNames[i].GetComponent<MicroUIProfileNameItem>().ResetState();
			}

			DisplaySelected(ProfileManager.GetActivePlayerProfile());
			CheckProfileCount();
		}

		public void SetActiveProfile(PlayerProfile profile)
		{
			ProfileManager.SetActivePlayerProfile(profile);
		}

		public void ConfirmDeleteButtonAction()
		{
			PlayerProfile profile = null;

			for (var i = 0; i < PlayerNames.Length; i++)
			{
				var item = PlayerNames[i].GetComponent<MicroUIProfileNameItem>();
				// If several slots are marked, the last one in slot order wins; if none is marked,
				// profile stays null.
				if (item.Selected) profile = item.PlayerProfile;
			}

			ProfileManager.DeletePlayerProfile(profile);
			CheckProfileCount();
		}

		void DisplaySelected(PlayerProfile profile)
		{
			for (var i = 0; i < PlayerNames.Length; i++)
			{
				var item = PlayerNames[i].GetComponent<MicroUIProfileNameItem>();
				item.Selected = false;

				if (item.PlayerProfile == profile)
				{
					// Select can trigger the item's OnSelect, which clears the other flags and
					// sets the same profile active again.
					item.GetComponent<Button>().Select();
					item.Selected = true;
				}
			}
		}

		public PlayerProfile GetSelected()
		{
			foreach (var p in PlayerNames)
			{
				var item = p.GetComponent<MicroUIProfileNameItem>();
				if (item.Selected) return item.PlayerProfile;
			}

			return null;
		}
	}
}

/*
 * Confirmation dialog for deleting a profile. When opened, it shows the name of the profile
 * selected in the profiles window. Its confirm button deletes that profile through
 * MicroUIWindowProfilesAction and then closes this window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MicroUI
{
	public class MicroUIWindowConfirmDeleteProfile : MonoBehaviour
	{
		public TextMeshProUGUI ProfileName;
		public Button ConfirmButton;

		private MicroUIProfileManager _uiProfileManager;
		private MicroUIWindowProfilesAction _profilesAction;

		void Start()
		{
			_uiProfileManager = FindObjectOfType<MicroUIProfileManager>();
			_profilesAction = FindObjectOfType<MicroUIWindowProfilesAction>();

			// Removing earlier runtime listeners first keeps ButtonAction from being registered
			// twice.
			ConfirmButton.onClick.RemoveAllListeners();
			ConfirmButton.onClick.AddListener(ButtonAction);
			ProfileName.text = "";
		}

		void WindowAction(bool open)
		{
			if (open)
			{
				ProfileName.text = "";
				var profile = _profilesAction.GetSelected();
				ProfileName.text = profile.Name;
			}
		}

		void ButtonAction()
		{
			_profilesAction.ConfirmDeleteButtonAction();
			GetComponent<MicroUIWindow>().SetWindowState(false);
		}
	}
}

/*
 * Drives the new-profile window. On open, it restores the panel size and clears the input and
 * feedback. ButtonAction strips listed punctuation and spaces from the name, then rejects names of
 * two characters or fewer and names already used. Otherwise it adds the profile and closes the
 * window. Feedback is shown by tweening the panel height to 280 for a new message or 240 when a
 * message clears, and the text is set when the tween completes.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MicroUI
{
	public class MicroUIWindowNewProfileAction : MonoBehaviour
	{
		public TextMeshProUGUI Feedback;
		public TMP_InputField Input;
		public Button OKButton;

		internal MicroUIProfileManager UIProfileManager;

		private RectTransform _bg;
		/// <summary>
		/// The starting size is restored on every open, so a height left by the feedback animation
		/// does not carry over.
		/// </summary>
		private Vector2 _mySize;

		public virtual void Start()
		{
			UIProfileManager = FindObjectOfType<MicroUIProfileManager>();
			_bg = GetComponent<RectTransform>();
			_mySize = _bg.sizeDelta;
		}

		void WindowAction(bool open)
		{
			if (open)
			{
				_bg.sizeDelta = _mySize;
				Feedback.text = "";
				Input.text = "";
				Input.ActivateInputField();
			}
		}

		public void ClearFeedback()
		{
			if (Feedback.text != "") Feedback.text = "";
		}

		bool ValidateInput()
		{
			Input.text = CleanString(Input.text);

			// Length is measured after cleaning, so "a b!" becomes "ab" with length 2 and is
			// rejected.
			if (Input.text.Length <= 2)
			{
				SetFeedBack(I2.Loc.LocalizationManager.GetTermTranslation("Interface/NewProfileFeedbackMinChar"));
				return false;
			}

			foreach (var profile in UIProfileManager.Profiles)
			{
				// Equals gives an exact, case-sensitive match against existing names.
				if (profile.Name.Equals(Input.text))
				{
					SetFeedBack(I2.Loc.LocalizationManager.GetTermTranslation("Interface/NewProfileFeedbackAlreadyExists"));
					return false;
				}
			}

			SetFeedBack("");
			return true;
		}

		/// <summary>
		/// The text argument is ignored; the name is read from Input.
		/// </summary>
		public void ButtonAction(string text)
		{
			if (ValidateInput())
			{
				AddPlayer();
			}
		}

		void AddPlayer()
		{
			UIProfileManager.AddPlayer(Input.text);
			GetComponent<MicroUIWindow>().SetWindowState(false);
		}

		private string CleanString(string dirtyString)
		{
			const string toRemove = " ?&^$#@!()+-,:;<>’'-_*";

			return toRemove.Aggregate(dirtyString, (current, c) => current.Replace(c.ToString(), string.Empty));
		}

		void SetFeedBack(string txt)
		{
			// When a message is already shown, a new message only swaps the text and leaves the
			// height alone.
			if (Feedback.text != "" && txt != "")
			{
				Feedback.text = txt;
				return;
			}

			var to = 280f;

			if (Feedback.text != "" && txt == "")
			{
				to = 240f;
			}

			if (txt == "") Feedback.text = txt;

			BackgroundAnim(to, txt);
		}

		void BackgroundAnim(float to, string txt = "")
		{
			_bg.DOSizeDelta(new Vector2(_bg.sizeDelta.x, to), 0.1f).OnComplete(() => Feedback.text = txt);
		}
	}
}

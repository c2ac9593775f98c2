/*
 * Opens and closes an animated window by setting the Animator's Opened bool. After a delay, it
 * sends WindowAction(bool) to components on the same GameObject and then records Opened. In Awake,
 * a modal window creates a BlockPanel from Resources as the first sibling under the window's
 * parent, then shows or hides it along with the window. While a coroutine runs, _working blocks
 * further state changes.
 */
using System.Collections;
using UnityEngine;

namespace MicroUI
{
	[RequireComponent(typeof(Animator))]
	public class MicroUIWindow : MonoBehaviour
	{
		public bool Opened;
		public bool ModalWindow;
		public bool ForceNoDelay;
		public Color ModalBackgroundColor;

		internal MicroUIWindowManager WindowManager;

		private Animator _animator;
		private RectTransform _rectTransform;
		private MicroUIBlockPanel _modalPanel;

		public bool _working;

		private void Awake()
		{
			WindowManager = FindObjectOfType<MicroUIWindowManager>();
			_animator = GetComponent<Animator>();
			_rectTransform = GetComponent<RectTransform>();

			if (ModalWindow)
			{
				var panel = Instantiate(Resources.Load("BlockPanel") as GameObject, _rectTransform.position, Quaternion.identity);
				panel.name = "BlockPanel_" + name;
				panel.transform.SetParent(_rectTransform.parent, false);
				panel.transform.localPosition = Vector3.zero;

				_modalPanel = panel.GetComponent<MicroUIBlockPanel>();
				_modalPanel.SetInitialColor(ModalBackgroundColor);
				_modalPanel.transform.SetAsFirstSibling();
				_modalPanel.gameObject.SetActive(false);
			}
		}

		public void SetWindowState(bool open)
		{
			// Calls made during a transition are dropped, not queued, until the coroutine clears
			// _working.
			if (_working) return;
			_working = true;

			if (open)
			{
				if (ModalWindow) _modalPanel.Action(true, ModalBackgroundColor);
				// Making the window the last sibling draws it above its siblings, including the
				// modal panel placed first.
				_rectTransform.SetAsLastSibling();
			}
			else
			{
				_rectTransform.SetAsFirstSibling();

				if (ModalWindow) _modalPanel.Action(false, ModalBackgroundColor);
			}

			_animator.SetBool("Opened", open);

			// Opening waits 0.15 seconds unless ForceNoDelay is set, and closing never waits.
			var delay = open && !ForceNoDelay ? 0.15f : 0f;

			StartCoroutine(SendMessageToWindow(open, delay));
		}

		IEnumerator SendMessageToWindow(bool status, float delay)
		{
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));

			// DontRequireReceiver lets windows that have no WindowAction method change state
			// without raising an error.
			SendMessage("WindowAction", status, SendMessageOptions.DontRequireReceiver);

			Opened = status;

			_working = false;
		}
	}
}

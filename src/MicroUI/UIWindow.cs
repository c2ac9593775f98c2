/*
 * Subclass of MicroUIWindow with no members that also requires an Animator.
 */
namespace MicroUI
{
	[UnityEngine.RequireComponent(typeof(UnityEngine.Animator))]
	public class UIWindow : MicroUIWindow
	{
	}
}

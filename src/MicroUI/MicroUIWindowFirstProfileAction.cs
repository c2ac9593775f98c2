/*
 * New-profile window that opens itself at startup when the profile manager has no profiles.
 */
namespace MicroUI
{
	public class MicroUIWindowFirstProfileAction : MicroUIWindowNewProfileAction
	{
		public override void Start()
		{
			base.Start();

			if (UIProfileManager.Profiles.Count == 0)
			{
				GetComponent<MicroUIWindow>().SetWindowState(true);
			}
		}
	}
}

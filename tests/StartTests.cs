/*
 * Checks that a first launch moves from Run to Language, then AppLock, then Menu as each screen is
 * popped, while a later launch goes straight to Menu.
 */
using UnityEngine;
using Moon.Core;
using Moon.Gui;
using Xunit;

public class StartTests : Scene
{
	[Fact]
	public void FirstLaunchShowsLanguageThenAppLockThenMenuAndTheNextGoesToMenu ()
	{
		Application.LoadLevel ("Run");
		Make<Run> ();
		// Run must still be loaded at 7.9 seconds and gone by 8.1, which brackets when the switch
		// happens.
		Play (7.9f);
		Assert.Equal ("Run", Application.loadedLevelName);
		Play (0.2f);
		Assert.Equal ("Language", Application.loadedLevelName);
		NavigationController.Instance.Pop ();
		Assert.Equal ("AppLock", Application.loadedLevelName);
		NavigationController.Instance.Pop ();
		Assert.Equal ("Menu", Application.loadedLevelName);

		Restart ();
		Make<Run> ();
		Play (8.1f);
		Assert.Equal ("Menu", Application.loadedLevelName);
	}
}

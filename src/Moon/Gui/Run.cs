/*
 * Startup sequence: analyses the environment, loads the language and prepares the Menu screen,
 * plus AppLock and Language on the first run. After an eight-second wait, it pops the navigation
 * once.
 */
using UnityEngine;
using Moon.Core;

namespace Moon.Gui
{
	public class Run : MonoBehaviour 
	{
		private TimeRangeVar wait;
		
		void Start () 
		{			
            Environment env = Singleton<Environment>.Instance;

			env.Analize ();
            env.LoadLanguage();
            Singleton<NavigationController>.Instance.Prepare ("Menu");

			if (env.IsFirstTime ()){
                Singleton<NavigationController>.Instance.Prepare ("AppLock");
                Singleton<NavigationController>.Instance.Prepare("Language"); 
			}
			
			wait = new TimeRangeVar (0, 1, 8);
            wait.Start();

            // Keeps the screen awake and sets the music and sound-effect volumes.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SoundManager.SetVolumeMusic(0.8f);
            SoundManager.SetVolumeSFX(1.0f);
		}
		
		void Update ()
		{
			wait.Value();

			// Pops once the wait is done, then stops.
			if (wait.Done ()) {
				Singleton<NavigationController>.Instance.Pop ();
				enabled = false;
			}
		}

	}
}

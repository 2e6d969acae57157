/*
 * Sets up each scene when it loads. It fades in from fadeColor and toggles the start-up object
 * lists. It makes sure the language is loaded and shows or hides objects and the menu according to
 * kid-safe mode. On Android it maps the Escape key to popping the scene, under the same kid-safe
 * and menu rules.
 */
using UnityEngine;

namespace Moon.Gui
{
	using Effects;
	using Core;

	public class SceneConfig : MonoBehaviour
	{
		public GameObject[] activateOnStart;
		public GameObject[] deactivateOnStart;
		public GameObject[] kidSafeDisable;
		public GameObject[] kidSafeEnable;
		public GameObject disableMenu;
		public Color fadeColor = Color.white;
		public float fadeIn = 0.5f;
		public bool allowBackButton = true;
		private bool fade = true;

		private void Awake ()
		{
			// fade is private and only ever true here, so the fade-in always starts.
			if (fade) {
				CameraFade.StartAlphaFade (fadeColor, true, fadeIn);
			}
			for (int i = 0; i < activateOnStart.Length; i++) {
				activateOnStart [i].SetActive (true);
			}
			for (int i = 0; i < deactivateOnStart.Length; i++) {
				deactivateOnStart [i].SetActive (false);
			}
		}

		private void Start ()
		{
			SoundManager.SetVolumeMusic (0.8f);
			Environment env = Environment.Instance;
			// Analize and LoadLanguage run only while Environment reports no language loaded.
			if (!env.LanguageLoaded ()) {
				env.Analize ();
				env.LoadLanguage ();
			}
			if (env.IsKidSafeEnabled ()) {
				for (int i = 0; i < kidSafeDisable.Length; i++) {
					kidSafeDisable [i].SetActive (false);
				}
				for (int i = 0; i < kidSafeEnable.Length; i++) {
					kidSafeEnable [i].SetActive (true);
				}
				// In kid-safe mode, disableMenu is shown only when Environment allows the menu;
				// outside kid-safe mode it is always shown.
				if (disableMenu != null) {
					if (env.IsMenuAllowed ()) {
						disableMenu.SetActive (true);
					} else {
						disableMenu.SetActive (false);
					}
				}
			} else {
				for (int i = 0; i < kidSafeDisable.Length; i++) {
					kidSafeDisable [i].SetActive (true);
				}
				for (int i = 0; i < kidSafeEnable.Length; i++) {
					kidSafeEnable [i].SetActive (false);
				}
				if (disableMenu != null) {
					disableMenu.SetActive (true);
				}
			}
		}

		private void Update ()
		{
			if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
				Environment env = Environment.Instance;
				if (env.IsKidSafeEnabled ()) {
					// In kid-safe mode, Back pops the scene only if allowed and either there is no
					// menu object or the menu is allowed.
					if (allowBackButton && disableMenu == null) {
						SoundManager.PlaySFX (SoundManager.Load ("Button"));
						NavigationController.Instance.Pop ();
					} else if (allowBackButton && disableMenu != null && env.IsMenuAllowed ()) {
						SoundManager.PlaySFX (SoundManager.Load ("Button"));
						NavigationController.Instance.Pop ();
					}
				} else {
					if (allowBackButton) {
						SoundManager.PlaySFX (SoundManager.Load ("Button"));
						NavigationController.Instance.Pop ();
					}
				}
			}
		}
	}
}

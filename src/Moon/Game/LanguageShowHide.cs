/*
 * Language button: a completed tap plays a sound, runs the RegionScale effect, then stores, saves
 * and loads this language. Every frame, target is shown only while the environment's language
 * equals lang, so each button's target follows the current choice.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Core;
using Moon.Effects;

namespace Moon.Game
{
    [RequireComponent (typeof(TapGesture))]
	[RequireComponent (typeof(BoxCollider))]
	public class LanguageShowHide : MonoBehaviour 
	{
		public Language lang;
		public GameObject target;

		void Start () 
		{
			gameObject.GetComponent<TapGesture>().StateChanged += TapStateChanged;
            TestLanguage();
		}

        void Update() 
        {
            // Polled every frame, so taps on other buttons also update this target.
            TestLanguage();
        }

        private void TestLanguage()
        {
            if (target != null){
                if (Singleton<Environment>.Instance.language == lang)
                    target.SetActive(true);
                else
                    target.SetActive(false);
            }
        }

		private void TapStateChanged (object sender, GestureStateChangeEventArgs e) 
		{
			if (e.State == Gesture.GestureState.Ended)
            {
                SoundManager.PlaySFX (SoundManager.Load ("Button")); 
				Singleton<RegionScale>.Instance.Do(gameObject);
				Singleton<Environment>.Instance.language = lang;
				Singleton<Environment>.Instance.Save();
                Singleton<Environment>.Instance.LoadLanguage();
			}
		}
	}
}

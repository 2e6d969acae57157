/*
 * Tap-to-toggle counterpart of the circle gesture: a completed tap flips kid-safe mode, saves it
 * and pops the navigation after one second. Start sets the label once to name the available
 * action, and the material follows the mode every frame.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Gui;
using Moon.Core;

namespace Game
{
    [RequireComponent (typeof(TapGesture))]
    [RequireComponent (typeof(BoxCollider))]
    public class KidSafeButton : MonoBehaviour
    {
        public Camera guiCamera;
        public Material on;
        public Material off;
        public TextLabel text;

        private Environment env;

        private bool changing;
        private MeshRenderer state;

        private void Start ()
        {
            gameObject.GetComponent<TapGesture>().StateChanged += TapStateChanged;

            env = Singleton<Environment>.Instance;
            state = GetComponent<MeshRenderer>();

            if (env.IsKidSafeEnabled())
                text.Text = "UnBlock";
            else
                text.Text = "Block";
        }

        private void Update ()
        {
            if (env.IsKidSafeEnabled())
                state.material = on;
            else
                state.material = off;
        }

        private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
        {
            // Nothing here clears changing, so only the first completed tap toggles, even if more
            // taps end before the pop.
            if (e.State == Gesture.GestureState.Ended && !changing){
                changing = true;

                ChangeMode();
            }
        }

        private void ChangeMode ()
        {
            // The label is hidden because Start set it for the old mode.
            text.enabled = false;
            SoundManager.PlaySFX (SoundManager.Load ("Roulette")); 
            env.SetKidSafeStatus (!env.IsKidSafeEnabled());
            env.Save();
            Invoke ("ExitLockPanel", 1f);
        }

        private void ExitLockPanel ()
        {
            Singleton<NavigationController>.Instance.Pop();
        }
    }
}

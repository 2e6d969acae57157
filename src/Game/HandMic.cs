/*
 * Toggles the shared Interaction flag on each completed tap, then shows Hand while the flag is
 * true and Mic while it is false. Until the first tap, both objects keep their scene state.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Core;

namespace Game
{
    [RequireComponent (typeof(TapGesture))]
    [RequireComponent (typeof(BoxCollider))]
    public class HandMic : MonoBehaviour
    {
        public GameObject Mic;
        public GameObject Hand;
        private PersistentData data;
       

        private void Start ()
        {
            gameObject.GetComponent<TapGesture>().StateChanged += TapStateChanged;
            data = Singleton<PersistentData>.Instance;
        }

        private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
        {
            if (e.State == Gesture.GestureState.Ended)
            {
                // The flag lives in PersistentData, which other components read each frame.
                // MicrophoneInput resets it to false when it starts.
                data.SetBool("Interaction", !data.GetBool("Interaction"));
                UpdateStatus();
            }
        }

        private void UpdateStatus ()
        {
            if (data.GetBool("Interaction") == true){
                Mic.SetActive(false);
                Hand.SetActive(true);
            }
            else{
                Mic.SetActive(true);
                Hand.SetActive(false);
            }
        }
    }
}

/*
 * Spins the object at 60 degrees per second about z, and shows its renderer only while the
 * microphone component reports that it is recording.
 */
using UnityEngine;

namespace Game
{
    public class Processing : MonoBehaviour
    {
        public MicrophoneInput micro;
        private Vector3 rotation;

        private void Start ()
        {
            rotation.Set (0, 0, 60);
        }

        private void Update ()
        {
            transform.Rotate (rotation * Time.deltaTime);

            if (micro.isRecording)
                GetComponent<Renderer>().enabled = true;
            else
                GetComponent<Renderer>().enabled = false;
        }
    }
}

/*
 * Drives the character's Animator from touch and microphone state. While the shared Interaction
 * flag is off, Update mirrors MicrophoneInput: Talking during playback, Waiting while recording,
 * and neutral otherwise. While the flag is on, taps and pans trigger laugh, celebrate or angry
 * reactions, which Update clears after half a second. The NCelebrate and NBad counters track runs
 * of good and bad reactions. A laugh that brings NCelebrate to 4 switches the background to its
 * special state for five seconds, starting 3 s later.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using TouchScript.Gestures.Simple;
using Moon.Core;

namespace Game
{
    [RequireComponent (typeof(PanGesture))]
    [RequireComponent (typeof(TapGesture))]
    [RequireComponent(typeof(BoxCollider))]
    public class MoogyInteraction : MonoBehaviour {

        private PanGesture pan;

        private Animator animator;
        private int vTalkingID;
        private int vWaitingID;
        private int vGoodID;
        private int vBadID;
        private int vNBadID;
        private int vCelebrate;
        private int vNCelebrate;

        public MicrophoneInput micro;

        private bool interaction = false;

        private float accumulateH = 0;
        private float accumulateV = 0;

        /// <summary>
        /// Time of the last completed tap, and how many quick taps have followed the last slow one.
        /// </summary>
        private float lastTap = 0;
        private int fastTaps = 0;

        public PingPongCamera background;

        private void Start ()
        {
            gameObject.GetComponent<PanGesture>().StateChanged += PanStateChanged;
            gameObject.GetComponent<TapGesture>().StateChanged += TapStateChanged;

            animator = GetComponent<Animator>();
            vTalkingID = Animator.StringToHash ("Talking");
            vWaitingID = Animator.StringToHash ("Waiting");
            vGoodID = Animator.StringToHash ("Good");
            vBadID = Animator.StringToHash ("Bad");
            vNBadID = Animator.StringToHash ("NBad");
            vCelebrate = Animator.StringToHash ("Celebrate");
            vNCelebrate = Animator.StringToHash ("NCelebrate");
        }

        private void Update ()
        {
            interaction = Singleton<PersistentData>.Instance.GetBool("Interaction");

            if (interaction){
                // Any reaction still set is cleared after 0.5 s; one clear is pending at a time.
                if ((animator.GetBool(vGoodID) ||
                    animator.GetBool(vBadID) ||
                    animator.GetBool(vTalkingID) ||
                    animator.GetBool(vWaitingID) ||
                    animator.GetBool(vCelebrate)) && !IsInvoking ("ClearState"))
                    Invoke ("ClearState", 0.5f);
            }else{
                // Runs every frame, and each call clears the other flags first, so only one state
                // is ever set.
                if (micro.isPlaying)
                    Talking();
                else if (micro.isRecording)
                    Listening();
                else
                    ClearState ();
            }
        }

        private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
        {
            if (interaction && e.State == Gesture.GestureState.Ended){
                // A tap more than 0.5 s after the previous one laughs and restarts the count;
                // quicker taps raise the count.
                if (Time.time - lastTap > 0.5)
                {
                    Laugh ();
                    fastTaps = 0;
                } 
                else 
                    fastTaps++;

                // Anger starts at the sixth tap of a quick run (count 5) and repeats for every
                // further quick tap.
                if (fastTaps > 4)
                    Angry ();

                lastTap = Time.time;
            }
        }

        private void PanStateChanged (object sender, GestureStateChangeEventArgs args)
        {
            if (interaction){
                pan = sender as PanGesture;

                if (args.State == Gesture.GestureState.Began){
                    // A new pan starts from zero, so earlier drags don't carry over.
                    accumulateH = accumulateV = 0;
                }

                // Each move adds only its dominant axis, so a diagonal drag feeds one side per
                // step.
                if (Mathf.Abs(pan.LocalDeltaPosition.x) > Mathf.Abs(pan.LocalDeltaPosition.y))
                    accumulateH += Mathf.Abs(pan.LocalDeltaPosition.x);
                else
                    accumulateV += Mathf.Abs(pan.LocalDeltaPosition.y);

                if (args.State == Gesture.GestureState.Ended) {
                    // Mostly horizontal swipes celebrate; vertical swipes, and ties, laugh.
                    if (accumulateH > accumulateV)
                        Celebrate ();
                    else
                        Laugh ();

                    accumulateH = accumulateV = 0;
                }
            }
        }

        private void ClearState ()
        {
            animator.SetBool(vGoodID, false);
            animator.SetBool(vBadID, false);
            animator.SetBool(vTalkingID, false);
            animator.SetBool(vWaitingID, false);
            animator.SetBool (vCelebrate, false);
        }

        private void Talking ()
        {
            ClearState();
            animator.SetBool (vTalkingID, true);
        }

        private void Listening ()
        {
            ClearState();
            animator.SetBool (vWaitingID, true);
        }

        private void Celebrate ()
        {
            ClearState();
            animator.SetBool(vCelebrate, true);
            // ClearState does not touch the integer counters, so they persist across reactions
            // until a reaction of the opposite kind resets them.
            animator.SetInteger(vNCelebrate, animator.GetInteger(vNCelebrate) + 1);
            animator.SetInteger(vNBadID, 0);
        }

        private void Special ()
        {
            background.special = true;
            Invoke ("NotSpecial", 5f);
        }

        private void NotSpecial ()
        {
            background.special = false;
        }

        private void Laugh ()
        {
            ClearState();
            animator.SetBool (vGoodID, true);
            animator.SetInteger (vNCelebrate, animator.GetInteger (vNCelebrate) + 1);
            animator.SetInteger (vNBadID, 0);
            // Only an exact 4 schedules Special, so one good run triggers it at most once, and a
            // pan celebration that lands on 4 does not trigger it.
            if (animator.GetInteger (vNCelebrate) == 4)
                Invoke ("Special", 3f);
        }

        private void Angry ()
        {
            ClearState ();
            animator.SetBool (vBadID, true);
            animator.SetInteger (vNBadID, animator.GetInteger (vNBadID) + 1);
            animator.SetInteger (vNCelebrate, 0);
        }
    }
}

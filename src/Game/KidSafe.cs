/*
 * Toggles kid-safe mode when the user draws three circles around the object in one touch. Each
 * TapGesture state change adds the touch's screen position to trace. DetectCircle checks that
 * trace against a ring around the object's screen position and against the angle swept so far, and
 * each closed circle raises nCircles. On the third circle, ChangeMode flips and saves the mode and
 * pops the navigation a second later. Update turns the marker by the swept angle and shows the on
 * or off material.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Gui;
using Moon.Core;
using System.Collections.Generic;

namespace Game
{
    [RequireComponent (typeof(TapGesture))]
    [RequireComponent (typeof(BoxCollider))]
    public class KidSafe : MonoBehaviour
    {
        public Camera guiCamera;
        public GameObject display;
        public GameObject marker;

        public Material on;
        public Material off;

        private TextLabel text;
        private Environment env;

        /// <summary>
        /// Ring tolerance: with a start radius of 100 px, every point must stay between 50 and 150
        /// px from the center.
        /// </summary>
        private float deviation = 0.5f;

        private TapGesture tap;
        private List<Vector2> trace;
        private Vector2 center;
        private Vector2 start;
        private Vector3 v1;
        private Vector3 v2;
        private Vector3 result;
        private Vector2 p1;
        private Vector2 p2;
        private float radius;
        private float maxRad;
        private float minRad;
        private float angle;
        private Vector3 markerRotation = Vector3.zero;
        private int nCircles;
        /// <summary>
        /// Set once a toggle starts, and nothing here clears it, so this component toggles at most
        /// once.
        /// </summary>
        private bool changing;
        private MeshRenderer state;


        private void Start ()
        {
            gameObject.GetComponent<TapGesture>().StateChanged += TapStateChanged;

            if (display != null)
                text = display.GetComponent<TextLabel>();

            env = Singleton<Environment>.Instance;
            trace = new List<Vector2>();
            state = GetComponent<MeshRenderer>();
        }

        private void Update ()
        {
            if (marker != null && !changing){
                markerRotation.Set(0, 0, -angle);
                marker.transform.eulerAngles = markerRotation;
            }else if (marker != null){
                markerRotation.Set(0, 0, 0);
                marker.transform.eulerAngles = markerRotation;
            }

            if (env.IsKidSafeEnabled())
                state.material = on;
            else
                state.material = off;
        }

        private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
        {
            center = transform.position;
            center = guiCamera.WorldToScreenPoint (center);
            tap = sender as TapGesture;

            if (e.State == Gesture.GestureState.Began){
                start = tap.ScreenPosition;
                radius = Vector3.Distance (start, center);
                minRad = radius - radius * deviation;
                maxRad = radius + radius * deviation;
                nCircles = 0;
                ShowCount();
            }

            trace.Add (tap.ScreenPosition);

            if (e.State == Gesture.GestureState.Ended){
                angle = 0;

                // When the touch ends, it either toggles (three circles done) or discards the
                // count.
                if (nCircles == 3 && !changing){
                    changing = true;
                    trace.Clear();

                    nCircles = 0;
                    ShowCount();
                    ChangeMode();
                }else{
                    trace.Clear();
                    nCircles = 0;
                    ShowCount();
                }
            }else if (nCircles == 3 && !changing){
                angle = 0;

                changing = true;
                trace.Clear();

                nCircles = 0;
                ShowCount();
                ChangeMode();
            }

            // A closed circle becomes the new start: the radius and ring are taken from the
            // current point, and the trace restarts.
            if (DetectCircle()){
                start = tap.ScreenPosition;
                radius = Vector3.Distance (start, center);
                minRad = radius - radius * deviation;
                maxRad = radius + radius * deviation;

                trace.Clear();
                nCircles++;

                // The count is capped at 3; the check above acts on it at the next event.
                if (nCircles > 3)
                    nCircles = 3;

                ShowCount();
            }
        }

        /// <summary>
        /// Rescans the whole trace on every event, and leaves the swept angle in angle for the
        /// marker.
        /// </summary>
        private bool DetectCircle ()
        {
            angle = 0;

            for (int i=1; i<trace.Count; i++){
                p1 = trace [i-1];
                p2 = trace [i];

                // Any point that leaves the ring fails the circle.
                if (Vector2.Distance (p2, center) < minRad || Vector2.Distance (p2, center) > maxRad)
                    return false;
              
                v1.Set (center.x-p1.x, center.y-p1.y, 0);
                v1.Normalize(); 
                v2.Set(p2.x - p1.x, p2.y - p1.y, 0);
                v2.Normalize();
               
                result = Vector3.Cross (v1, v2);

                // The cross product of point-to-center and movement must not point down. In Unity
                // screen space (y up), this accepts only clockwise strokes: around (0,0), moving
                // from (1,0) to (1,-1) passes, while moving up fails.
                if (result.z < 0)
                    return false;

                if (p1 != p2){
                    v1.Set(p1.x - center.x, p1.y - center.y, 0);
                    v1.Normalize();
                    v2.Set(p2.x - center.x, p2.y - center.y, 0);
                    v2.Normalize();
                  
                    angle += Vector3.Angle (v1, v2);

                    // A circle closes after more than 270 degrees, once the touch is back within a
                    // fifth of the radius of start: 20 px for radius 100.
                    if (angle > 270 && Vector2.Distance (start, p2) < radius * 0.2f){
                        return true;
                    }
                }
            }
            return false;
        }

        private void ShowCount ()
        {
            if (text != null)
                text.Text = nCircles.ToString();
        }

        private void ChangeMode ()
        {
            SoundManager.PlaySFX (SoundManager.Load ("Roulette")); 
            env.SetKidSafeStatus (!env.IsKidSafeEnabled());
            env.Save();
            // The pop runs one second after the sound starts.
            Invoke ("ExitLockPanel", 1f);
        }

        private void ExitLockPanel ()
        {
            Singleton<NavigationController>.Instance.Pop();
        }
    }
}

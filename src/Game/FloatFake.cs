/*
 * Moves the object repeatedly along a route of cubic Bézier curves and turns it to follow its
 * heading. Start keeps the start position, and GenerateRoute samples each segment into bezier.
 * Update maps the time onto those samples, interpolates between neighbours and adds a small
 * rotational wobble. Route x and y become offsets on world x and z, so the object's height stays
 * fixed.
 */
using UnityEngine;

namespace Game
{
    public class FloatFake : MonoBehaviour
    {
       
        /// <summary>
        /// Only x and y are read. Segments share end points, so four points make one segment and
        /// every three more points add another.
        /// </summary>
        public Vector3[] positionPoints;
        private int segments;
        private Vector3[] bezier;

        private float lt;
        private float s;
        private int p;
        private Vector3 orig;
        private Vector3 dest;
        private Vector3 rotation = Vector3.zero;
        private Vector3 position = Vector3.zero;
        private Vector3 originalPosition = Vector3.zero;
        private int div = 100;

        public Vector3 rotationEntrophy = Vector3.one;
        public float rotationSpeed = 2f;
        public float timePerLap = 10f;
      
        private float angle;
        private float dir;
        private Vector3 facing = Vector3.zero;
        private Vector3 direction = Vector3.zero;
        private Vector3 up = Vector3.zero;
        private Vector3 perpendicular = Vector3.zero;

       
        private void Start ()
        {
            originalPosition = transform.position;
            facing.Set(0, -1, 0);
            up.Set(0, 0, 1);
            GenerateRoute();
        }

        private void Update ()
        {
            // Fraction of the current lap, in [0,1): with timePerLap 10 at Time.time 13, this
            // gives 0.3.
            lt = Time.time / timePerLap;
            lt = lt - Mathf.FloorToInt(lt);

            // With 2 segments and lt 0.3, s is 60, so p is 60 and the fraction s is 0.
            s = segments * div * lt;
            p = Mathf.FloorToInt(s);
            s -= p;

            orig = bezier[p];
            // After the last sample, interpolation runs on to bezier[0].
            dest = (p + 1 < segments * div) ? bezier[p + 1] : bezier[0];

            position.Set(Mathf.Lerp(orig.x + originalPosition.x, dest.x + originalPosition.x, s), originalPosition.y, Mathf.Lerp(orig.y + originalPosition.z, dest.y + originalPosition.z, s));
            transform.position = position;

            direction = Vector3.Normalize(dest - orig);
            angle = Angle(facing, direction, up);
            rotation.Set(-90, 180, -angle);
            // Adds an offset in [-e/2, e/2] on each axis for that axis's entropy e, with all three
            // axes in the same phase.
            rotation.Set(rotation.x + (Mathf.PingPong(Time.time * rotationSpeed, rotationEntrophy.x) - rotationEntrophy.x * 0.5f), rotation.y + (Mathf.PingPong(Time.time * rotationSpeed, rotationEntrophy.y) - rotationEntrophy.y * 0.5f), rotation.z + (Mathf.PingPong(Time.time * rotationSpeed, rotationEntrophy.z) - rotationEntrophy.z * 0.5f));
            transform.eulerAngles = rotation;
        }
         
        private void GenerateRoute ()
        {
            int tam = positionPoints.Length;

            // 7 points give 2 segments; 8 points give 2, plus one more for the leftover point.
            segments = (tam - 1) / 3;
            if (tam > segments * 3 + 1)
                segments++;

            bezier = new Vector3[segments * div];

            int index = 0;

            Vector3[] tmp = new Vector3[4];
            Vector3 orig = Vector3.zero, answer = Vector3.zero;
            for (int i = 0; i < segments; i++)
            {
                tmp[0] = positionPoints[index];
                // The index stops at the last point, so a short final segment repeats that point.
                index = (index < tam - 1) ? index + 1 : index;
                tmp[1] = positionPoints[index];
                index = (index < tam - 1) ? index + 1 : index;
                tmp[2] = positionPoints[index];
                index = (index < tam - 1) ? index + 1 : index;
                tmp[3] = positionPoints[index];

                orig.x = tmp[0].x;
                orig.y = tmp[0].y;

                float t = 1.0f / div;

                // Starts at j = 1 because t = 0 is the previous segment's end, which is already
                // stored.
                for (int j = 1; j <= div; j++)
                {
                    float s = t * j;

                    answer.x = Mathf.Pow(1.0f - s, 3.0f) * tmp[0].x + 3.0f * s * Mathf.Pow(1.0f - s, 2f) * tmp[1].x + 3.0f * Mathf.Pow(s, 2.0f) * (1 - s) * tmp[2].x + Mathf.Pow(s, 3.0f) * tmp[3].x;
                    answer.y = Mathf.Pow(1.0f - s, 3.0f) * tmp[0].y + 3.0f * s * Mathf.Pow(1.0f - s, 2f) * tmp[1].y + 3.0f * Mathf.Pow(s, 2.0f) * (1 - s) * tmp[2].y + Mathf.Pow(s, 3.0f) * tmp[3].y;
                    answer.z = originalPosition.z;

                    bezier[i * div + j-1] = answer;

                    orig.x = answer.x;
                    orig.y = answer.y;
                }
            }
        }

 
        /// <summary>
        /// Signed angle around up, in [0,360): from facing (0,-1,0), the direction (1,0,0) gives 90
        /// and (-1,0,0) gives 270. A zero cross product returns 0.
        /// </summary>
        private float Angle(Vector3 facing, Vector3 targetDir, Vector3 up)
        {
            perpendicular = Vector3.Cross(facing, targetDir);

            dir = Vector3.Dot(perpendicular, up);

            if (dir > 0.0)
                return Vector3.Angle(facing, targetDir);
            else if (dir < 0.0)
                return 360 - Vector3.Angle(facing, targetDir);
            else
                return 0f;
        }
    }
}

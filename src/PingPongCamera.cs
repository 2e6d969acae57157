/*
 * Slides the object sideways and shows one of two backgrounds, depending on special.
 */
using UnityEngine;

public class PingPongCamera : MonoBehaviour {

    public float distance = 0.133f;

    public GameObject back1;
    public GameObject back2;
    public bool special = false;

    private Vector3 newPosition = Vector3.zero;

    void Update ()
    {
        // x eases between −distance/2 and +distance/2, taking 10 s each way; y and z stay
        // unchanged.
        newPosition.Set (Mathf.SmoothStep (0, distance, Mathf.PingPong (Time.time/10, 1)) - (distance/2), transform.position.y, transform.position.z);

        transform.position = newPosition;

        if (special){
            back1.SetActive (false);
            back2.SetActive (true);
        }else{
            back1.SetActive (true);
            back2.SetActive (false);
        }
    }
}

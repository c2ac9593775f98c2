/*
 * Gives the object a random start orientation on the axes masked by rotation, then moves it along
 * its local axis at speed units per second.
 */
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour
{
    public float speed = 30;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    public bool gravity = false;

    private Vector3 dir;

    void Start () {
        dir = new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f));
        // Scale zeroes every angle whose rotation component is 0, so the default forward keeps
        // only a random Z angle.
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }
	
	void Update () {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}

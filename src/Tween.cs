/*
 * Tweens a Vector3 on a GameObject: ValueTo reuses or adds the component and resets its state,
 * then each Update advances time, eases the value, passes it to update, and at the end disables
 * itself before calling finish.
 */
using UnityEngine;
using System;

public class Tween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;    
    float duration;
    Action<Vector3> update;
    Action finish;
    float elapsedtime;
    bool working;

    public static Vector3 ValueTo(GameObject obj, Vector3 from, Vector3 to, float duration, 
        Action<Vector3> update = null, Action finish = null)
    {
        // An object holds one Tween, so a new call replaces a running tween's endpoints and
        // callbacks.
        Tween t = obj.GetComponent<Tween>();

        if ( !t )
        {
            t = obj.AddComponent<Tween>();
        }
        t.elapsedtime = 0;
        t.working = true;
        t.enabled = true;
        t.from = from;
        t.to = to;
        t.duration = duration;
        t.update = update;
        t.finish = finish;

        return Vector3.zero;
    }

    static Vector3 QuadOut(Vector3 start, Vector3 end, float duration, float elapsedTime)
    {
        if (elapsedTime >= duration)
            return end;

        // Quadratic ease-out: with t = elapsed/duration the result is start + (end-start)·t·(2-t),
        // so t = 0.5 gives 75% of the distance.
        return (elapsedTime /= duration) * (elapsedTime - 2) * -(end - start) + start;
    }
    void Update()
    {
        if ( working )
        {
            elapsedtime += Time.deltaTime;
            Vector3 vec = QuadOut(from, to, duration, elapsedtime);
            if( update != null )
            {
                update(vec);
            }

            if( elapsedtime >= duration )
            {
                working = false;
                enabled = false;

                if( finish != null )
                {
                    finish();
                }
            }
        }
    }
}

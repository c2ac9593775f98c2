/*
 * Coroutine that waits a span of real time, ignoring Time.timeScale, and checks once per frame
 * end.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public static class CoroutineUtil {
    public static IEnumerator WaitForRealSeconds(float time) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time) {
            yield return new WaitForEndOfFrame();
        }
    }
}

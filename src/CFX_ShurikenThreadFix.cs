/*
 * On each enable, turns emission off for every particle system in the hierarchy. One frame later
 * it turns emission back on and restarts each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems)
		{
            ps.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		// Yielding null waits exactly one frame before emission resumes.
		yield return null;
		foreach (var ps in systems)
		{
            ps.enableEmission = true;
			ps.Play(true);
		}
	}
}

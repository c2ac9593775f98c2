/*
 * Keeps its object alive across scene loads and clears Messenger whenever that object is disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnDisable()
	{
		Messenger.Cleanup();
	}
}

/*
 * Empty MonoBehaviour that MicroUIWindow locates with FindObjectOfType.
 */
using UnityEngine;

namespace MicroUI
{
	public class MicroUIWindowManager : MonoBehaviour
	{
	}
}

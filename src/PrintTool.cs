/*
 * Holds one inspector-set flag and has no behaviour of its own.
 */
using UnityEngine;

public class PrintTool : MonoBehaviour
{
    [SerializeField]
    public bool EnablePrintRoutine;
}

using System;
using UnityEngine;

/// <summary>
/// The position a container takes for one board size.
/// </summary>
[Serializable]
public struct PositionSet
{
    public Vector2 Size;
    public Vector3 Position;
}

using UnityEngine;

/// <summary>
/// Sparks that fly from a discovered token tile to its tool, then are gone; spawned from the in-game
/// pool.
/// </summary>
public class TokenParticles : MonoBehaviour
{
    public void Setup(float tileSize, Transform canvas, Vector3 destination)
    {
        transform.SetParent(canvas, true);
        transform.localScale = Vector3.one * (tileSize / 32f);
        Tween.ValueTo(gameObject, transform.position, destination, 1f,
            position => transform.position = position, () => Destroy(gameObject));
    }
}

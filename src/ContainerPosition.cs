/*
 * Moves this object to the position of the first PositionSets entry whose size matches the game
 * manager's board size, or to the origin if none matches.
 */
using UnityEngine;

public class ContainerPosition : MonoBehaviour
{
    public PositionSet[] PositionSets;
    public GameManager GameManager;

    // Start is called before the first frame update
    void Start()
    {
        this.transform.position = GetPosition();
    }

    private Vector3 GetPosition() {
        Vector2 s = GameManager.BoardSize;
        if (this.PositionSets != null && this.PositionSets.Length > 0) {
            for (int i = 0; i < PositionSets.Length; i++) {
                // Both axes use exact equality, and the first match wins.
                if (PositionSets[i].Size.x == s.x && PositionSets[i].Size.y == s.y) {
                    return PositionSets[i].Position;
                }
            }
        }
        return Vector3.zero;
    }
}

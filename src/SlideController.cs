using UnityEngine;

/// <summary>
/// A slide tile with two open sides: what enters by one of them is sent out by the other, and a closed
/// side refuses it with a zero direction.
/// </summary>
public class SlideController : MonoBehaviour {
    // Each open side as the direction from the tile's centre to it, such as (0, -1) for the bottom.
    public Vector2 openSideA, openSideB;

    /// <summary>
    /// from is the side the mover enters by, the opposite of its move.
    /// </summary>
    public Vector2 sendToDirection(Vector2 from) {
        from = from.normalized;
        if (from == openSideA) return openSideB;
        if (from == openSideB) return openSideA;
        return new Vector2();
    }
}

using UnityEngine;

/// <summary>
/// One of a pair: what enters it is moved onto the other, which lets it be until it has left.
/// </summary>
public class Teleporter : MonoBehaviour {
    public Teleporter pair;

    private Transform arrived;

    public void teleport(Transform t) {
        if (t == arrived) return;

        pair.arrived = t;
        t.position = pair.transform.position;
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (collision.transform == arrived) arrived = null;
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Spreads crystals from where it stands, each in a random direction; each one that reaches the target
/// adds one currency (Attraction). It removes itself when all are out.
/// </summary>
public class ObjectSpread : MonoBehaviour {
    public GameObject target;
    public GameObject spreadObject;

    public IEnumerator spreadObjects(int a) {
        for (int i = 0; i < a; i++) {
            float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            GameObject crystal = Instantiate(spreadObject, transform.position, Quaternion.identity);
            crystal.GetComponent<Attraction>().initialize(target, new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)));
            yield return null;
        }

        Destroy(gameObject);
    }
}

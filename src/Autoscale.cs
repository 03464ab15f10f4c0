/*
 * Scales the object down uniformly whenever the screen is narrower than the 1080x1920 portrait
 * reference. Update repeats the Start calculation, so the scale follows resolution or orientation
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Autoscale : MonoBehaviour {
    public readonly float[] refSize = { 1080, 1920 };

    // Use this for initialization
    void Start () {

        // On a 1080x2400 screen this is 1.778 × 0.45 = 0.8, giving scale 0.8; wider screens clamp
        // to 1.
        float wratio = (refSize[1] / refSize[0]) * Screen.width / Screen.height;
        transform.localScale = new Vector3(wratio>1?1:wratio, wratio > 1 ? 1 : wratio, 1);

    }

    // Update is called once per frame
    void Update () {
        float wratio = (refSize[1] / refSize[0]) * Screen.width / Screen.height;
        transform.localScale = new Vector3(wratio > 1 ? 1 : wratio, wratio > 1 ? 1 : wratio, 1);
    }
}

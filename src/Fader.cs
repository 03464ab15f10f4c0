/*
 * Fades a UI overlay out after a delay and then destroys it, but only if the application has
 * already started; otherwise it is destroyed at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Fader : MonoBehaviour {
    public float timeBeforeFading, fadeTime;

    private void Start() {
        // only if app has already started
        if (DataHandler.instance.applicationStarted) {
            StartCoroutine(fade());
        } else {
            Destroy(this.gameObject);
        }
    }

    private void Update() {
        // Once level time passes the delay plus the fade duration, the object is destroyed
        // regardless of how far the fade has gone.
        if (Time.timeSinceLevelLoad >= fadeTime + timeBeforeFading) {
            StopCoroutine(fade());
            Destroy(gameObject);
        }
    }

    private IEnumerator fade() {
        yield return new WaitForSeconds(timeBeforeFading);

        // Children are collected once, after the wait, so UI elements added later are not faded.
        Image[] imagesInChildren = GetComponentsInChildren<Image>();
        Text[] textInChildren = GetComponentsInChildren<Text>();

        while (true) {
            foreach (Image image in imagesInChildren) {
                Color col = image.color;
                // Alpha drops by deltaTime/fadeTime per frame. Example: fadeTime 2 at 60 fps
                // removes about 0.0083 per frame, reaching zero after 2 s.
                col.a -= Time.deltaTime / fadeTime;

                image.color = col;
            }

            foreach (Text txt in textInChildren) {
                Color col = txt.color;
                col.a -= Time.deltaTime / fadeTime;

                txt.color = col;
            }

            yield return 0;
        }
    }

    public void destroyThis() {
        StopCoroutine(fade());
        Destroy(gameObject);
    }
}

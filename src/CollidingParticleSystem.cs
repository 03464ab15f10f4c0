/*
 * Emits copies of particle as children of this object, at emissionRate per second, until
 * maximumParticles children exist. Each copy gets a Rigidbody2D velocity based on up, the object's
 * rotation and a random spread within angle. Start clears DataHandler.sceneLoadDone first.
 * showNewScene sets it back only after timeBeforeDone seconds and once a second scene is loaded,
 * so other code can wait on that flag while the burst plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollidingParticleSystem : MonoBehaviour
{


    public GameObject particle;
    public float speed;
    [Range(0, 360)]
    public float angle;
    public float lifespan;
    [Range(0.0001f, 1000)]
    public float emissionRate;
    public float radius;
    public int maximumParticles;
    public float timeBeforeDone;

    // Use this for initialization
    void Start()
    {
        DataHandler.instance.sceneLoadDone = false;
        StartCoroutine("emitParticles");
    }

    IEnumerator emitParticles()
    {
        Vector2 scale = DataHandler.instance.scale;
        while (true)
        {
            // childCount counts only live particles. Those destroyed by a positive lifespan lower
            // it, so emission can run longer before reaching the cap.
            if (transform.childCount >= maximumParticles)
            {
                break;
            }
            Debug.DrawRay(transform.position, Vector3.up + transform.rotation.eulerAngles, new Color(1, 0, 0), 5);
            // At most 200 per second, one particle is spawned per wait. Above that, several are
            // spawned per wait: emissionRate 1000 spawns five each time.
            for (int i = 0; i < Mathf.Max(1, emissionRate / 200); i++)
            {
                // The spawn offset is scaled by DataHandler.scale.x, so the area shrinks on narrow
                // screens. z is replaced with a random value between 0 and 1.
                Vector3 randomVect = Random.insideUnitSphere * radius * scale.x;
                randomVect.z = Random.value;

                GameObject b = Instantiate(particle, transform.position + randomVect, Quaternion.Euler(new Vector3()), transform);
                Rigidbody2D oRb = b.GetComponent<Rigidbody2D>();

                // This turns off collisions between layers 0 and 8 for the whole physics world,
                // not only for this particle.
                Physics2D.IgnoreLayerCollision(0, 8, true);
                if (oRb == null)
                {
                    oRb = b.AddComponent<Rigidbody2D>();
                }

                

                // Cos and Sin each draw their own random angle within ±angle/2, and the resulting
                // vector is normalized.
                Vector3 randomAngle = new Vector3(Mathf.Cos(Random.Range(angle / -2, angle / 2) * Mathf.Deg2Rad), Mathf.Sin(Random.Range(angle / -2, angle / 2) * Mathf.Deg2Rad)).normalized;

                if (angle == 0)
                {
                    // Vector3.up plus the normalized Euler angles of the rotation, in degrees,
                    // forms the base direction. speed multiplies this unnormalized sum.
                    oRb.velocity = ((Vector3.up + transform.rotation.eulerAngles.normalized) * speed);
                }
                else
                {
                    oRb.velocity = (speed * (Vector3.up + transform.rotation.eulerAngles.normalized + randomAngle));
                }

                if(lifespan > 0)
                    Destroy(b, lifespan);

            }

            // emissionRate 50 waits 0.02 seconds between spawns. The Range attribute keeps the
            // rate above zero.
            yield return new WaitForSeconds(1 / emissionRate);
        }

        StartCoroutine(showNewScene());
    }

    IEnumerator showNewScene()
    {
        yield return new WaitForSeconds(timeBeforeDone);

        // A sceneCount of 1 means only the current scene is loaded, so this waits until another
        // scene has been loaded alongside it.
        while (SceneManager.sceneCount == 1)
        {
            yield return new WaitForSeconds(0.1f);
        }

        DataHandler.instance.sceneLoadDone = true;
        enabled = false;
    }
}

/*
 * Moves this object along dir each physics step. It first brakes until its speed multiplier falls
 * below 0.05, then steers toward target while speeding up 5% per step. On touching the target it
 * hides itself, destroys itself a second later and adds one currency through DataHandler.
 */
using UnityEngine;

public class Attraction : MonoBehaviour {

    public GameObject target;
    public Vector3 dir;
    private float v = 1f;

    private bool wait = true;

    void FixedUpdate () {
        transform.position += dir * v * Time.fixedDeltaTime*20;

        if (!wait)
        {
        Vector3 newVect = target.transform.position - transform.position;
        newVect.Normalize();

        // The current direction is weighted five times the pull toward the target, so turning is
        // gradual: dir (1,0,0) with pull (0,1,0) gives (2.5,0.5,0), which normalizes to about
        // (0.98,0.20,0).
        dir = new Vector3((dir.x * 5 + newVect.x) / 2, (dir.y * 5 + newVect.y) / 2, (dir.z * 5 + newVect.z)/2).normalized;
        v *= 1.05f;
        } else
        {
            v *= 0.75f;

            // Starting from v = 1, the 0.75 factor drops below 0.05 on the eleventh step (0.75^10
            // ≈ 0.056, 0.75^11 ≈ 0.042).
            if(v < 0.05)
            {
                wait = false;
            }
        }

    }

    public void initialize(GameObject t, Vector3 d)
    {
        target = t;
        dir = d;
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == target)
        {
            // Zeroing v stops movement during the one second before destruction.
            v = 0f;
            
            if(GetComponent<SpriteRenderer>() != null)
            GetComponent<SpriteRenderer>().enabled = false;

            Destroy(gameObject, 1f);
            DataHandler.instance.addCurrency(1);
        }
    }
}

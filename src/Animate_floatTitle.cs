/*
 * Floats the object back and forth along a normalized direction, reversing every timePerDirection
 * seconds and easing in after each reversal. interact spawns an effect as a child, and disabling
 * the object destroys all its children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Animate_floatTitle : MonoBehaviour
{
    public Vector2 direction;
    public float speed;
    public float timePerDirection;
    private float timePassedSinceDirectionChange;
    public GameObject interactEffect;


    // Start is called before the first frame update
    void Start()
    {
        direction.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is scaled by the square of the elapsed time, capped at one: at 0.5 s it moves at a
        // quarter speed, and from 1 s on at full speed.
        transform.position += new Vector3(direction.x, direction.y) * speed * Time.deltaTime * Mathf.Pow(Mathf.Clamp(timePassedSinceDirectionChange, -1f, 1f), 2);

        timePassedSinceDirectionChange += Time.deltaTime;
        if (timePassedSinceDirectionChange >= timePerDirection)
        {
            transform.position -= new Vector3(direction.x, direction.y) * speed * (timePassedSinceDirectionChange - timePerDirection);
            direction *= -1;
            timePassedSinceDirectionChange = 0f;
        }
    }

    public void interact()
    {
        if (interactEffect != null)
        {
            Instantiate(interactEffect, transform);
        }
    }

    void OnDisable()
    {
        // Children are deactivated first because Destroy only takes effect at the end of the
        // frame.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}

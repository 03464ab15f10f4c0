/*
 * Plays the camera shake by setting the "shake" trigger on this object's Animator.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour {

    public Animator cameraAnimator;

	// Use this for initialization
	void Start () {
        // Start overwrites any Animator assigned in the inspector with this object's own.
        cameraAnimator = GetComponent<Animator>();
	}
	
    public void shakeCamera()
    {
        cameraAnimator.SetTrigger("shake");
    }
}

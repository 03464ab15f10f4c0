/*
 * Supplies a coroutine that yields once and ends; its loop exits on the first pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class Animate_Bubble : MonoBehaviour
{
    //depricated
	public IEnumerator animate(int str)
	{
		int bubbling = 2;
		while (bubbling > 0)
		{
			break;
		}
		yield return(null);
	}
}

/*
 * Moves the dog to endPosition and, if the shark is not already moving, sends the shark to the
 * same point after waitForSharkMove seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaceObject : MonoBehaviour
{
	public Dog dog;
	public Shark shark;
		public Transform endPosition;
	public float waitForSharkMove = 1;
	public void Place(){
		dog.Move (endPosition);

		if (shark.canMove == false) {
			StartCoroutine (MoveShark ());
		}
	}

	IEnumerator MoveShark(){
		// WaitForSeconds uses scaled time, so setting timeScale to 0 also holds back the shark.
		yield return new WaitForSeconds (waitForSharkMove);
		shark.Move (endPosition);
	}
}

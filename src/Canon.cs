/*
 * Cannon on the pirate boat: OnFire shows the smoke and passes canonIndex to PirateBoat.Shoot, so
 * that index must match the cannon's slot in the boat's arrays.
 */
using UnityEngine;

public class Canon : MonoBehaviour
{
	public PirateBoat pirateBoat;
	public Animator anim;
	public GameObject smoke;
	public int canonIndex; 

	public void OnFire()
	{
		smoke.SetActive (true);
		pirateBoat.Shoot (canonIndex);
	
	
	}
}

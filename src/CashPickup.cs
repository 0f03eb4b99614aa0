/*
 * A spinning cash pickup that gives the player a random sum when touched and disappears after 20
 * seconds if nobody takes it.
 */
using UnityEngine;
using System.Collections;

public class CashPickup : MonoBehaviour
{

	public int minMoney = 2;
	public int maxMoney = 7;

	IEnumerator Start()
	{
		this.transform.localEulerAngles = new Vector3(0, Random.Range(0.0f, 360.0f), 0);
		yield return new WaitForSeconds(20);
		Destroy(gameObject);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			// The integer Random.Range excludes its maximum, so the defaults give 2 to 6.
			PlayerManager.instance.GiveMoney(Random.Range(minMoney, maxMoney));
			SoundManager.instance.PlayCashPickupSound();
			Destroy(this.gameObject);
		}
	}

	void Update()
	{
		// Spins 180 degrees per second around its own up axis.
		this.transform.RotateAround(this.transform.position, this.transform.up, Time.deltaTime * 180.0f);

	}
}

/*
 * Inspector values read through a spot's FabData: fail_chance feeds the router's failure roll and
 * price is paid per served customer.
 */
using UnityEngine;

public class WifiData : MonoBehaviour {

	public float fail_chance;
	public int price;
	public int capacity;
}

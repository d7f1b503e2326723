/*
 * Scene singleton that forwards a purchase id and action to IAPMobile.
 */
using UnityEngine;

public class IAPController : MonoBehaviour {
	
	public static IAPController instance;
	
	private void Awake()
	{
		instance = this;
	}
	
	public void BuyIAP (string id, System.Action action) {
		IAPMobile.instance.Buy (id, action);
	}
}

using System;
using UnityEngine;

/// <summary>
/// Wraps the store's billing: the action runs only when the store reports the purchase paid.
/// </summary>
public class IAPMobile : MonoBehaviour
{
    public static IAPMobile instance;

    void Awake()
    {
        instance = this;
    }

    public void Buy(string id, Action action)
    {
        string error;
        if (Billing.Store.Purchase(id, out error))
        {
            Debug.Log("purchase " + id + " paid");
            action();
        }
        else
        {
            Debug.Log("purchase " + id + " failed: " + error);
        }
    }
}

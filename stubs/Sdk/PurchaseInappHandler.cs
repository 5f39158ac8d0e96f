// Stands in for the in-app billing handler: purchases stay unpaid unless a test sets pay.
using UnityEngine;
using UnityEngine.Events;

public class PurchaseInappHandler
{
    public static PurchaseInappHandler mInstance = new PurchaseInappHandler();

    // Only tests set this; while false no purchase is ever paid.
    public bool pay;

    public void PurchaseCharacter(UnityEvent onPurchased, float price)
    {
        if (!pay)
        {
            Debug.Log("Purchase of " + price + " not paid");
            return;
        }
        Debug.Log("Purchase of " + price + " paid");
        if (onPurchased != null) onPurchased.Invoke();
    }
}

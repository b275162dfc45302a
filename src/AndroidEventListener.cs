/*
 * Collects Android billing callbacks into a ProductTransaction list and a billingSupported flag,
 * which AndroidPurchaseManager reads and clears. OnEnable subscribes the four handlers to
 * IABAndroidManager's static events, and OnDisable removes them, so callbacks reach this component
 * only while it is enabled. Each purchase outcome handler logs the product ID and payload, then
 * appends a record stamped with Time.realtimeSinceStartup. The list only grows here.
 */
using UnityEngine;
using DataContracts;
using System.Collections.Generic;

public class AndroidEventListener : MonoBehaviour {
    /// <summary>
    /// Stays false until billingSupportedEvent reports support. The purchase manager refuses to buy
    /// or restore while it is false.
    /// </summary>
    public bool billingSupported = false;

    /// <summary>
    /// Records are appended in arrival order. The manager's Find returns the first entry with a
    /// matching ID, so an earlier record for the same product wins over a later one.
    /// </summary>
    public List<ProductTransaction> productTransactions = new List<ProductTransaction>();

    void OnEnable() {
        IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
        IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
        IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
    }
    void OnDisable() {
        IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
        IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
        IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
    }

    void billingSupportedEvent(bool isSupported) {
        Debug.Log("billingSupportedEvent: " + isSupported);
        billingSupported = isSupported;
    }

    void purchaseSucceededEvent(string productId, string developerPayload) {
        // The developerPayload is only logged and is not kept in the record.
        Debug.Log("purchaseSucceededEvent: " + productId + ", payload: " + developerPayload);

        ProductTransaction product = new ProductTransaction();
        product.ProductID = productId;
        product.TransactionTime = Time.realtimeSinceStartup;
        product.TransactionType = ProductTransaction.TransactionTypes.purchase;

        productTransactions.Add(product);
    }
    void purchaseCancelledEvent(string productId, string developerPayload) {
        Debug.Log("purchaseCancelledEvent: " + productId + ", payload: " + developerPayload);

        ProductTransaction product = new ProductTransaction();
        product.ProductID = productId;
        product.TransactionTime = Time.realtimeSinceStartup;
        product.TransactionType = ProductTransaction.TransactionTypes.cancelled;

        productTransactions.Add(product);
    }
    void purchaseFailedEvent(string productId, string developerPayload) {
        Debug.Log("purchaseFailedEvent: " + productId + ", payload: " + developerPayload);

        ProductTransaction product = new ProductTransaction();
        product.ProductID = productId;
        product.TransactionTime = Time.realtimeSinceStartup;
        product.TransactionType = ProductTransaction.TransactionTypes.failed;

        productTransactions.Add(product);
    }
}

// Plain stand-in for Prime31's Android in-app billing plugin. There is no store behind it: billing
// reports supported, every purchase fails unpaid and nothing is restored. Only a test may set
// nextPurchasePays, which lets the next purchase succeed once.
using System;

public static class IABAndroid {
	public static bool nextPurchasePays;

	public static void init(string publicKey) {
		IABAndroidManager.Raise(true, null);
	}

	public static void purchaseProduct(string productId) {
		bool pays = nextPurchasePays;
		nextPurchasePays = false;
		IABAndroidManager.Raise(pays, productId);
	}

	public static void restoreTransactions() {
	}
}

public static class IABAndroidManager {
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseFailedEvent;

	internal static void Raise(bool ok, string productId) {
		if (productId == null) { billingSupportedEvent?.Invoke(ok); }
		else if (ok) { purchaseSucceededEvent?.Invoke(productId, string.Empty); }
		else { purchaseFailedEvent?.Invoke(productId, string.Empty); }
	}
}

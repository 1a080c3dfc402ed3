/*
 * Buys one non-consumable package product at a time through Unity IAP and reports the outcome to
 * the caller's callback. If no store exists yet, BuyProductID starts initialization, and the
 * purchase resumes in OnInitialized. Otherwise it goes straight to StartPurchase. purchaseCallback
 * doubles as the busy flag: it stays set for the whole purchase and is cleared by EndPurchase,
 * which every outcome of an accepted purchase goes through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// アプリ内課金（Unity IAP）
/// 盤面パッケージ（PackageMaster.Package.PurchaseId）を非消費型の商品として購入する
/// ストアの初期化は最初の購入時に行う
/// </summary>
public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>, IStoreListener
{
	//ストア
	private IStoreController storeController;

	//購入中の商品IDと完了通知
	private string purchasingProductId;
	private Action<bool> purchaseCallback;

	/// <summary>
	/// 商品を購入する
	/// 結果は onDone に通知（true:購入完了 false:失敗、キャンセル）
	/// </summary>
	public void BuyProductID(string productId, Action<bool> onDone)
	{
		//購入IDがない、または別の購入を処理中
		if(string.IsNullOrEmpty(productId) || purchaseCallback != null){
			// A second call while one is pending is refused with false, and the pending purchase
			// is left untouched.
			Debug.LogWarning("PurchaseManager: cannot buy " + productId);
			if(onDone != null) onDone(false);
			return;
		}

		purchasingProductId = productId;
		purchaseCallback = onDone;

		if(storeController == null){
			//初期化完了後に購入を開始する
			InitializePurchasing();
			return;
		}
		StartPurchase();
	}

	//ストアの初期化（全盤面の購入IDと、今回購入する商品を登録）
	private void InitializePurchasing()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		List<PackageMaster.Package> packageList = PackageManager.GetPackageList();
		if(packageList != null){
			foreach(var package in packageList){
				if(!string.IsNullOrEmpty(package.PurchaseId)){
					builder.AddProduct(package.PurchaseId, ProductType.NonConsumable);
				}
			}
		}
		// The requested ID is added even when no package lists it, so StartPurchase can still find
		// the product.
		if(!string.IsNullOrEmpty(purchasingProductId)){
			builder.AddProduct(purchasingProductId, ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	//購入処理の開始
	private void StartPurchase()
	{
		Product product = storeController.products.WithID(purchasingProductId);
		if(product == null){
			Debug.LogWarning("PurchaseManager: product not found " + purchasingProductId);
			EndPurchase(false);
			return;
		}
		storeController.InitiatePurchase(product);
	}

	//購入完了を通知
	private void EndPurchase(bool success)
	{
		Action<bool> callback = purchaseCallback;
		// The state is cleared before the callback runs, so the callback itself can start a new
		// purchase without being refused as busy.
		purchaseCallback = null;
		purchasingProductId = null;
		if(callback != null) callback(success);
	}

	#region IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		if(purchaseCallback != null){
			StartPurchase();
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("PurchaseManager: initialize failed " + error);
		if(purchaseCallback != null){
			EndPurchase(false);
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		//購入中の商品であれば完了を通知
		if(purchaseCallback != null && e.purchasedProduct.definition.id == purchasingProductId){
			EndPurchase(true);
		}
		// Complete tells Unity IAP that the transaction is finished and needs no further
		// processing.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.LogWarning("PurchaseManager: purchase failed " + (product != null ? product.definition.id : purchasingProductId) + " " + reason);
		if(purchaseCallback != null){
			EndPurchase(false);
		}
	}
	#endregion
}

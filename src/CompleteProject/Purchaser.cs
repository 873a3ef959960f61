/*
 * Connects the game's shop to Unity Purchasing. Start builds a catalogue of the inspector-listed
 * consumables plus one non-consumable and one subscription, and UnityPurchasing.Initialize answers
 * asynchronously in OnInitialized. OnInitialized stores the controller and extension provider in
 * static fields shared by every instance, and purchases start only once both are set.
 * BuyConsumable picks the consumable by MenuController.currentPack, which IAPBouder.Select sets
 * beforehand. ProcessPurchase credits diamonds from MenuController.iapB.price when the delivered
 * product matches that pack, closes the confirm panel either way and always reports the purchase
 * as complete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
namespace CompleteProject
{
	// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
	public class Purchaser : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Static, so every Purchaser instance sees the same connection; it stays null until
		/// OnInitialized runs, and Start only starts a new initialisation while it is null.
		/// </summary>
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
		// Product identifiers for all products capable of being purchased: 
		// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
		// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
		// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
		
		// General product identifiers for the consumable, non-consumable, and subscription products.
		// Use these handles in the code to reference which product to purchase. Also use these values 
		// when defining the Product Identifiers on the store. Except, for illustration purposes, the 
		// kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
		// specific mapping to Unity Purchasing's AddProduct, below.
		public static string kProductIDNonConsumable =  "nonconsumable";  
		/// <summary>
		/// The in-game handle for the subscription. BuyProductID looks the product up by this
		/// handle, and Unity Purchasing maps it to the Apple or Google ID registered in
		/// InitializePurchasing.
		/// </summary>
		public static string kProductIDSubscription =  "subscription"; 
		
		// Apple App Store-specific product identifier for the subscription product.
		private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
		
		// Google Play Store-specific product identifier subscription product.
		private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original";
		
		/// <summary>
		/// Filled in the inspector and indexed by MenuController.currentPack, so its order must
		/// match the pack numbers the shop buttons pass to IAPBouder.Select; an empty list
		/// registers no consumables.
		/// </summary>
		public List<string> kProductIDConsumables;
	
		// Use this for initialization
		void Start()
		{
			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
		}
		
		/// <summary>
		/// Safe to call again after a failed attempt: it returns at once when both static
		/// references are set, otherwise it registers every product again and starts a new
		/// asynchronous initialisation.
		/// </summary>
		public void InitializePurchasing() 
		{
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are done here.
				return;
			}
			
			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			for(int i=0;i < kProductIDConsumables.Count;i++){
				// Consumables are registered without store-specific IDs, so each string here must
				// be the product ID on every store.
				builder.AddProduct(kProductIDConsumables[i], ProductType.Consumable);
			}
			// Continue adding the non-consumable product.
			builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
			// And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
			// if the Product ID was configured differently between Apple and Google stores. Also note that
			// one uses the general kProductIDSubscription handle inside the game - the store-specific IDs 
			// must only be referenced here. 
			builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
				{ kProductNameAppleSubscription, AppleAppStore.Name },
				{ kProductNameGooglePlaySubscription, GooglePlay.Name },
			});
			
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}
		
		
		/// <summary>
		/// Start checks only the controller while this checks both, though OnInitialized always
		/// sets the two together.
		/// </summary>
		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}
		
		public void BuyConsumable()
		{
			// The click sound plays even when the purchase is then refused, and currentPack must
			// be a valid index into kProductIDConsumables or the lookup throws.
			SoundController.instance.PlaySound (soundGame.buttonClick);
			// Buy the consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID (kProductIDConsumables[MenuController.currentPack]);
		}
		
		
		public void BuyNonConsumable()
		{
			// Buy the non-consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID(kProductIDNonConsumable);
		}
		
		
		public void BuySubscription()
		{
			// Buy the subscription product using its the general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			// Notice how we use the general product identifier in spite of this ID being mapped to
			// custom store-specific identifiers above.
			BuyProductID(kProductIDSubscription);
		}
		
		
		/// <summary>
		/// When not initialised, or when the store has no available product with this ID, it only
		/// logs; the caller gets no result, and nothing here closes the confirm panel.
		/// </summary>
		public void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);
				
				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		
		
		// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
		// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}
			
			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				Debug.Log("RestorePurchases started ...");
				
				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
		
		
		//  
		// --- IStoreListener
		//
		
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log("OnInitialized: PASS");
			
			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}
		
		
		/// <summary>
		/// Only logs, so both static references stay null and every later buy or restore call stops
		/// at the IsInitialized check until InitializePurchasing succeeds.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		/// <summary>
		/// Called by Unity Purchasing for new purchases and for Apple restores; returning Complete
		/// tells the store the transaction is finished whichever branch ran.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// The match is against the currently selected pack only, so a delivered consumable
			// whose ID differs from that entry takes the other branch and credits nothing.
			if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumables[MenuController.currentPack], StringComparison.Ordinal)) {
				// The consumable item has been successfully purchased, implement the sale here: 
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				// Adds the selected IAPBouder's price field, not its number field, to DIAMOND; for
				// example, price 500 with 1000 stored leaves 1500.
				PlayerPrefs.SetInt(DataString.DIAMOND,PlayerPrefs.GetInt(DataString.DIAMOND) + MenuController.iapB.price);
				MenuController.mc.DisplayComponent();
				MenuController.mc.iapPanel.confirmPanel.SetActive(false);
			}  
			else  
			{
				// The product is not recognized. Indicate that: 
				Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
				MenuController.mc.iapPanel.confirmPanel.SetActive(false);
			}
			
			// Indicate whether we have recognized the purchase or not, so it can be cleared if needed.
			return PurchaseProcessingResult.Complete;
		}
		
		
		/// <summary>
		/// Only logs the product's store-specific ID and reason, and no player balance changes on
		/// this path.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
	}
}

/*
 * Sets up Unity IAP with nine products, receives the store's callbacks and grants in-game rewards
 * when a purchase succeeds. Start calls Init while the static store controller is unset, and
 * UnityPurchasing.Initialize later calls back into OnInitialized. OnInitialized stores the
 * controller and extension provider that IsInitialized, RestorePurchases and ConsumedProduct all
 * depend on. ConsumedProduct starts a purchase, and the store answers asynchronously through
 * ProcessPurchase or OnPurchaseFailed. ProcessPurchase validates the receipt and, if it passes,
 * hands the product id to BuySuccess, which updates GameStatic values, raises an EventManager
 * event, plays a sound and saves the game.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;
using I2.Loc;
using UnityEngine.SceneManagement;

/// <summary>
/// Acts as the store listener from a single persistent instance. The store state is static, so the
/// static helpers can reach it without a reference to that instance.
/// </summary>
public class InappController : MonoBehaviour, IStoreListener
{
		// Implementations
		private static InappController singleton;
		/// <summary>
		/// Set only by OnInitialized and null until the store reports success; Start checks it to
		/// decide whether Init is needed.
		/// </summary>
		public static IStoreController m_StoreController;
		public static IExtensionProvider m_StoreExtensionProvider;
		static bool created = false;
	
		// Step 1: Create your products
		public const string diamond_150 = "com.mirorex.fontier.diamond.150";
		/// <summary>
		/// Each id here is registered with AddProduct in Init, and it must also match a case in Buy
		/// and BuySuccess, because both switches compare the incoming id against these constants.
		/// </summary>
		public const string diamond_1000 = "com.mirorex.fontier.diamond.1000";
		public const string diamond_2200 = "com.mirorex.fontier.diamond.2200";
		public const string diamond_3500 = "com.mirorex.fontier.diamond.3500";
		public const string diamond_4500 = "com.mirorex.fontier.diamond.4500";
		public const string propPackage = "com.mirorex.fontier.prop.package";
		public const string propPAVIA = "com.mirorex.fontier.pavia";
		public const string propThad = "com.mirorex.fontier.thad";
		public const string set_vip = "com.mirorex.fontier.vip.card";
		//Leaderboard	
		public const string leaderboardID = "YOUR_LEADERBOARD_ID";
		public static bool _isInit;
	
		public delegate void BuyIAPSuccess(int type);
		public static event BuyIAPSuccess BuySuccessfully;
	
		/// <summary>
		/// Keeps the first instance alive across scene loads and destroys any later copy, so
		/// reloading a scene does not create a second listener.
		/// </summary>
		void Awake ()
		{
			if (singleton != null) {
				GameObject.Destroy (gameObject);
			} else {
				singleton = this;
				DontDestroyOnLoad (gameObject);
			}	
		}
	
		void Start ()
		{
				
				// The controller is static and survives scene loads, so once a previous Init has
				// completed nothing more is needed here.
				if (m_StoreController == null) {
						Init ();
				}
		
		}
	
		public void Init ()
		{
				
				// The guard relies on the references set in OnInitialized, so it only returns
				// early after the store has already answered with success.
				if (IsInitialized ())
						return;
		
		
				// StandardPurchasingModule selects the store for the current platform, and the
				// builder collects the product catalogue that is handed to
				// UnityPurchasing.Initialize.
				ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ()); 
		
				// Step 2: Add products and their type.
				builder.AddProduct (diamond_150, ProductType.Consumable);                
				builder.AddProduct (diamond_1000, ProductType.Consumable);                
				builder.AddProduct (diamond_2200, ProductType.Consumable);                
				builder.AddProduct (diamond_3500, ProductType.Consumable);                
				builder.AddProduct (diamond_4500, ProductType.Consumable);                
				// The diamond packs above are consumable, so they can be bought again and again;
				// these four are non-consumable, one-time purchases that the store keeps as owned.
				builder.AddProduct (propPackage, ProductType.NonConsumable);                
				builder.AddProduct (propPAVIA, ProductType.NonConsumable);                
				builder.AddProduct (propThad, ProductType.NonConsumable);                
				builder.AddProduct (set_vip, ProductType.NonConsumable);                
		
				// Step 3: init Purchasing.
				UnityPurchasing.Initialize (this, builder);
		}
	
	
		/// <summary>
		/// Static so that RestorePurchases and ConsumedProduct can call it without an instance. It
		/// returns false before OnInitialized runs and after OnInitializeFailed.
		/// </summary>
		public static bool IsInitialized ()
		{
				// Only say we are initialized if both the Purchasing references are set.
				return m_StoreController != null && m_StoreExtensionProvider != null;
		}
	
	
		/// <summary>
		/// Unity IAP calls this once products are retrieved; from then on IsInitialized returns
		/// true and purchases can be started.
		/// </summary>
		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
				m_StoreController = controller;
				m_StoreExtensionProvider = extensions;
		}

		/// <summary>
		/// Leaves both references null, so IsInitialized keeps returning false and later purchase
		/// or restore calls only log a failure.
		/// </summary>
		public void OnInitializeFailed (InitializationFailureReason error)
		{
				// Called when any error occurs
				Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		}

		/// <summary>
		/// Only Apple platforms are handled. Unity IAP delivers each restored transaction through
		/// ProcessPurchase, so any rewards come from BuySuccess, not from this callback.
		/// </summary>
		public static void RestorePurchases ()
		{
				// If not initialized, you can't restore purchases
				if (!IsInitialized ()) {   
						Debug.Log ("RestorePurchases FAIL. Not initialized.");
						return;
				}
		
				// Restore purchases on apple platform
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
						Debug.Log ("RestorePurchases started ...");
			
						// Get store specific extension
						var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			
						// Retrieve purchases
						apple.RestoreTransactions ((result) => {
								// The popup text comes from I2 localization keys, and the same
								// popup is shown for either value of result.
								var titleObj = ScriptLocalization.Get ("InappRestoreTitle");
				
								var bodyObj = ScriptLocalization.Get ("InappRestoreDes");
				
								MNPopup popup = new MNPopup (titleObj, bodyObj);
								popup.AddAction ("Ok", () => {

								});
								popup.AddDismissListener (() => {

								});
								popup.Show ();
						});
				} else {
						Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				}
		}
	
	
		// Step 5: Check if product purchases are called from the apps buy buttons.
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
				// Starts true so that only a thrown IAPSecurityException marks the purchase as
				// invalid.
				bool validPurchase = true; 
				// Checks the receipt locally against the data from GooglePlayTangle and
				// AppleTangle and the app's identifier; Validate throws IAPSecurityException when
				// the receipt does not match.
				var validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.identifier);
				try {
						var result = validator.Validate (e.purchasedProduct.receipt);
						Debug.Log ("Receipt is valid. Contents:");
						// A receipt can hold several entries. They are only logged here; the
						// reward is chosen by the product id in the event.
						foreach (IPurchaseReceipt productReceipt in result) {
								Debug.Log (productReceipt.productID);
								Debug.Log (productReceipt.purchaseDate);
								Debug.Log (productReceipt.transactionID);
						}
				} catch (IAPSecurityException) {
						Debug.Log ("Invalid receipt, not unlocking content");
						validPurchase = false;
				} 
		
				// definition.id is the general id given to AddProduct, which is what the
				// BuySuccess switch compares against; it is converted implicitly to ObscuredString
				// at the call.
				if (validPurchase) { 
					BuySuccess(e.purchasedProduct.definition.id);
				} else {
						var titleObj = ScriptLocalization.Get ("InappPurchaseFailedTitle");
						
						var bodyObj = ScriptLocalization.Get ("InappPurchaseFailedDes");
						
						MNPopup popup = new MNPopup (titleObj, bodyObj);
						popup.AddAction ("Ok", () => {
							
						});
						popup.AddDismissListener (() => {
							
						});
						popup.Show ();
				}
				
				// Complete is returned in both branches, so Unity IAP finishes the transaction and
				// does not deliver it again, even when the receipt was rejected.
				return PurchaseProcessingResult.Complete;
		}
	
		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
				// Logs storeSpecificId rather than the general id. Nothing is granted and no popup
				// is shown on this path.
				Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
		
		/// <summary>
		/// Grants the rewards for productId directly, without going through the store, with the
		/// same effects as BuySuccess for each id. An id that matches no case changes nothing but
		/// still triggers a save.
		/// </summary>
		public static void Buy (ObscuredString productId)
		{
			switch ((string)productId) {
			case diamond_150:
					// Each diamond pack has a slot in _valuesSale that gives a first-purchase
					// bonus. While the slot is 0 the bonus amount is granted and the slot is set
					// to 1; after that the base amount is granted. Example: the first 150 pack
					// adds 250, the second adds 150, and diamondIAPCount gains 150 both times.
					if (GameStatic._valuesSale[0] == 0) {
						GameStatic.Diamond += 250;
						GameStatic._valuesSale[0] = 1;
					} else
						GameStatic.Diamond += 150;
					GameStatic.diamondIAPCount += 150;
					// The int sent with BuyDiamond is the pack's position, from 1 for the smallest
					// up to 5 for the largest.
					EventManager.TriggerEvent ("BuyDiamond", 1);
					SoundManager.Play("BuySFX");
					// Adds up the listed price of each purchase as a float; for example, buying
					// the 150 and 1000 packs adds 0.99 + 4.99 = 5.98.
					GameStatic.countInappMoney+= 0.99f;
					break;
			case diamond_1000:
					if (GameStatic._valuesSale[1] == 0) {
						GameStatic.Diamond += 1500;
						GameStatic._valuesSale[1] = 1;
					} else
						GameStatic.Diamond += 1000;
					GameStatic.diamondIAPCount += 1000;
					EventManager.TriggerEvent ("BuyDiamond", 2);
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 4.99f;
					break;
			case diamond_2200:
					if (GameStatic._valuesSale[2] == 0) {
						GameStatic.Diamond += 3200;
						GameStatic._valuesSale[2] = 1;
					} else
						GameStatic.Diamond += 2200;
					GameStatic.diamondIAPCount += 2200;
					EventManager.TriggerEvent ("BuyDiamond", 3);
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 9.99f;
					break;
			case diamond_3500:
					if (GameStatic._valuesSale[3] == 0) {
						GameStatic.Diamond += 5000;
						GameStatic._valuesSale[3] = 1;
					} else
						GameStatic.Diamond += 3500;
					GameStatic.diamondIAPCount += 3500;
					EventManager.TriggerEvent ("BuyDiamond", 4);
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 14.99f;
					break;
			case diamond_4500:
					if (GameStatic._valuesSale[4] == 0) {
						GameStatic.Diamond += 7000;
						GameStatic._valuesSale[4] = 1;
					} else
						GameStatic.Diamond += 4500;
					GameStatic.diamondIAPCount += 4500;
					EventManager.TriggerEvent ("BuyDiamond", 5);
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 19.99f;
					break;
			case propPackage:
					// Entries 1 through 5 of ItemBagPrefs each get five more; entry 0 is left
					// unchanged.
					GameStatic.ItemBagPrefs [1].Quantity += 5;
					GameStatic.ItemBagPrefs [2].Quantity += 5;
					GameStatic.ItemBagPrefs [3].Quantity += 5;
					GameStatic.ItemBagPrefs [4].Quantity += 5;
					GameStatic.ItemBagPrefs [5].Quantity += 5;

					EventManager.TriggerEvent ("BuyProp");
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 0.99f;
					break;
			case propPAVIA:
					GameStatic.SeedPrefs [0].seed += 50;
					GameStatic.getSoldierPref (61001).Soul += 250;
					// Unlock is only raised from 0 to 1, while the seeds and souls above are
					// granted on every purchase.
					if (GameStatic.HeroPrefs [4].Unlock == 0)
						GameStatic.HeroPrefs [4].Unlock = 1;
					EventManager.TriggerEvent ("BuyLina");
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 2.99f;
					break;
			case propThad:
					GameStatic.Potion += 75;
					GameStatic.SeedPrefs [2].seed += 100;
					GameStatic.getSoldierPref (61003).Soul += 250;
					if (GameStatic.HeroPrefs [3].Unlock == 0)
						GameStatic.HeroPrefs [3].Unlock = 1;
					EventManager.TriggerEvent ("BuyThad");
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 9.99f;
					break;
			case set_vip:
					// Stores the local purchase time and sets vipExpire to 30. Buying again resets
					// the start time to now rather than adding to vipExpire.
					GameStatic.DayVipPurchase = System.DateTime.Now;
					GameStatic.vipExpire = 30;
					EventManager.TriggerEvent ("BuyVIP");
					SoundManager.Play("BuySFX");
					GameStatic.countInappMoney+= 9.99f;
					break;
			}
			// The save runs after every call, including an unmatched id, so the GameStatic changes
			// above persist.
			DataManager.Instance.SaveGame ();
		}

		/// <summary>
		/// Starts a store purchase for productId but grants nothing itself; rewards arrive later
		/// through ProcessPurchase and BuySuccess.
		/// </summary>
		public static void ConsumedProduct (string productId)
		{
				// If Purchasing has been initialized ...
				if (IsInitialized ()) {
						// ... look up the Product reference with the general product identifier and the Purchasing 
						// system's products collection.
						Product product = m_StoreController.products.WithID (productId);
			
						// If the look up found a product for this device's store and that product is ready to be sold ... 
						if (product != null && product.availableToPurchase) {
								Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				
								// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
								// asynchronously.
								m_StoreController.InitiatePurchase (product);
						}
			// Otherwise ...
			else {
			   // ... report the product look-up failure situation  
			   Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
				} else {
						// ... report the fact Purchasing has not succeeded initializing 
						Debug.Log ("BuyProductID FAIL. Not initialized.");
				}
		}
		
		/// <summary>
		/// Called from ProcessPurchase after the receipt passes. The explicit cast to string yields
		/// the value the case labels compare against. The case bodies match Buy line for line, so
		/// any change to a reward has to be made in both.
		/// </summary>
		public static void BuySuccess(ObscuredString inAppID){
			switch ((string)inAppID) {
			case diamond_150:
				// Same first-purchase bonus rule as in Buy: a 0 in the pack's _valuesSale slot
				// grants the bonus amount and then sets the slot to 1.
				if (GameStatic._valuesSale [0] == 0) {
					GameStatic.Diamond += 250;
					GameStatic._valuesSale [0] = 1;
				} else
					GameStatic.Diamond +=150;
				GameStatic.diamondIAPCount+=150;
				EventManager.TriggerEvent ("BuyDiamond", 1);
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 0.99f;
				break;
			case diamond_1000:
				if (GameStatic._valuesSale [1] == 0) {
					GameStatic.Diamond += 1500;
					GameStatic._valuesSale [1] = 1;
				} else
					GameStatic.Diamond += 1000;
				GameStatic.diamondIAPCount+=1000;
				EventManager.TriggerEvent ("BuyDiamond", 2);
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 4.99f;
				break;
			case diamond_2200:
				if (GameStatic._valuesSale [2] == 0) {
					GameStatic.Diamond += 3200;
					GameStatic._valuesSale [2] = 1;
				} else
					GameStatic.Diamond += 2200;
				GameStatic.diamondIAPCount+=2200;
				EventManager.TriggerEvent ("BuyDiamond", 3);
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 9.99f;
				break;
			case diamond_3500:
				if (GameStatic._valuesSale [3] == 0) {
					GameStatic.Diamond += 5000;
					GameStatic._valuesSale [3] = 1;
				} else
					GameStatic.Diamond += 3500;
				GameStatic.diamondIAPCount+=3500;
				EventManager.TriggerEvent ("BuyDiamond", 4);
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 14.99f;
				break;
			case diamond_4500:
				if (GameStatic._valuesSale [4] == 0) {
					GameStatic.Diamond += 7000;
					GameStatic._valuesSale [4] = 1;
				} else
					GameStatic.Diamond += 4500;
				GameStatic.diamondIAPCount+=4500;
				EventManager.TriggerEvent ("BuyDiamond", 5);
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 19.99f;
				break;
			case propPackage:
				GameStatic.ItemBagPrefs [1].Quantity += 5;
				GameStatic.ItemBagPrefs [2].Quantity += 5;
				GameStatic.ItemBagPrefs [3].Quantity += 5;
				GameStatic.ItemBagPrefs [4].Quantity += 5;
				GameStatic.ItemBagPrefs [5].Quantity += 5;
				EventManager.TriggerEvent ("BuyProp");
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 0.99f;
				break;
			case propPAVIA:
				GameStatic.SeedPrefs [0].seed += 50;
				GameStatic.getSoldierPref (61001).Soul += 250;
				if (GameStatic.HeroPrefs [4].Unlock == 0)
					GameStatic.HeroPrefs [4].Unlock = 1;
				EventManager.TriggerEvent ("BuyLina");
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 2.99f;
				break;
			case propThad:
				GameStatic.Potion += 75;
				GameStatic.SeedPrefs [2].seed += 100;
				GameStatic.getSoldierPref (61003).Soul += 250;
				if (GameStatic.HeroPrefs [3].Unlock == 0)
					GameStatic.HeroPrefs [3].Unlock = 1;
				EventManager.TriggerEvent ("BuyThad");
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 9.99f;
				break;
			case set_vip:
				// DateTime.Now is the device's local time.
				GameStatic.DayVipPurchase = System.DateTime.Now;
				GameStatic.vipExpire = 30;
				EventManager.TriggerEvent ("BuyVIP");
				SoundManager.Play("BuySFX");
				GameStatic.countInappMoney+= 9.99f;
				break;
			}
			// Persists the reward, and runs even when the id matched no case.
			DataManager.Instance.SaveGame ();
		}
	
}

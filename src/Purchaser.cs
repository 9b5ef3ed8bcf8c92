/*
 * Wraps Unity IAP for eight products: it registers six consumable diamond packs and two
 * non-consumables and starts initialization on Start. It caches localized prices for the buttons
 * and turns completed store transactions into saved state changes. The store references are
 * static, so once any instance has initialized, later instances skip setup and share them. Every
 * user-facing message goes to mainMenu when it is assigned, otherwise to gameController, and is
 * dropped when neither is set.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static so the initialized store outlives scene changes and is shared by every Purchaser, and
	/// both references must be set for IsInitialized to report true.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public MainMenu mainMenu;
	public GameController gameController;

	/// <summary>
	/// True only while an Apple restore is running, so ProcessPurchase can treat replayed
	/// non-consumable transactions as restores rather than fresh purchases.
	/// </summary>
	bool restoringPurchases;

    //Consumables
    public const string PRODUCT_DIAMONDS_OFFER_1 = "com.elbenia.mn.diamonds1";
    public const string PRODUCT_DIAMONDS_OFFER_2 = "com.elbenia.mn.diamonds2";
    public const string PRODUCT_DIAMONDS_OFFER_3 = "com.elbenia.mn.diamonds3";
    public const string PRODUCT_DIAMONDS_OFFER_4 = "com.elbenia.mn.diamonds4";
    public const string PRODUCT_DIAMONDS_OFFER_5 = "com.elbenia.mn.diamonds5";
    public const string PRODUCT_DIAMONDS_OFFER_6 = "com.elbenia.mn.diamonds6";
	public const string PRODUCT_DOUBLE_DIAMONDS = "com.elbenia.mn.doublediamonds";
	public const string PRODUCT_NO_ADS = "com.elbenia.mn.noads";

	/// <summary>
	/// Localized price strings read by PurchaseButton.productId, which stay null until
	/// OnInitialized fills them.
	/// </summary>
	public string[] productsPrices = new string[8];

	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}	
	}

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

		//Add Products
		//Consumable products
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_4, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_5, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMONDS_OFFER_6, ProductType.Consumable);
		//Non-Consumable products
		builder.AddProduct(PRODUCT_DOUBLE_DIAMONDS, ProductType.NonConsumable);
		builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Called when Unity IAP is ready to make purchases.
	/// </summary>
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) 
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

        // This index order is the mapping price buttons rely on: offers 1 to 6 at indexes 0 to 5,
        // double diamonds at 6 and no ads at 7.
        productsPrices[0] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_1).metadata.localizedPriceString;
		productsPrices[1] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_2).metadata.localizedPriceString;
		productsPrices[2] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_3).metadata.localizedPriceString;
		productsPrices[3] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_4).metadata.localizedPriceString;
		productsPrices[4] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_5).metadata.localizedPriceString;
		productsPrices[5] = m_StoreController.products.WithID(PRODUCT_DIAMONDS_OFFER_6).metadata.localizedPriceString;
		productsPrices[6] = m_StoreController.products.WithID(PRODUCT_DOUBLE_DIAMONDS).metadata.localizedPriceString;
		productsPrices[7] = m_StoreController.products.WithID(PRODUCT_NO_ADS).metadata.localizedPriceString;

		//Check and upgrade received purchases
		if(SaveManager.Instance.state.purchaseDoubleDiamonds != m_StoreController.products.WithID(PRODUCT_DOUBLE_DIAMONDS).hasReceipt)
		{
			// The store receipt decides ownership and the saved flag is rewritten in either
			// direction, so a flag set without a receipt is cleared, and saving and the marker
			// update happen only when the two differ.
			SaveManager.Instance.state.purchaseDoubleDiamonds = m_StoreController.products.WithID(PRODUCT_DOUBLE_DIAMONDS).hasReceipt;
			SaveManager.Instance.Save();

			if(mainMenu != null)
			{
				// Child 1 of the purchase button is the owned marker, shown exactly when the flag
				// is true.
				mainMenu.purchaseButtonDoubleDiamonds.GetChild(1).gameObject.SetActive(SaveManager.Instance.state.purchaseDoubleDiamonds);
			}
		}
		if(SaveManager.Instance.state.purchaseNoAds != m_StoreController.products.WithID(PRODUCT_NO_ADS).hasReceipt)
		{
			SaveManager.Instance.state.purchaseNoAds = m_StoreController.products.WithID(PRODUCT_NO_ADS).hasReceipt;
			SaveManager.Instance.Save();

			if(mainMenu != null)
			{
				mainMenu.purchaseButtonNoAds.GetChild(1).gameObject.SetActive(SaveManager.Instance.state.purchaseNoAds);
			}

			// The banner is hidden only when ownership was gained, and losing it here does not
			// bring the banner back.
			if(SaveManager.Instance.state.purchaseNoAds)
			{
				AdsController.instance.HideInGameBanner();
			}
		}
	}

	/// <summary>
	/// Called when Unity IAP encounters an unrecoverable initialization error.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Retries setup at once, and each new failure calls back here and starts another attempt.
		InitializePurchasing();
	}

	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Changes no state itself: a successful store transaction arrives later through
	/// ProcessPurchase and a failed one through OnPurchaseFailed.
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
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				if(mainMenu != null)
				{
					mainMenu.ShowNotification("PURCHASE FAILED");
				}
				else if(gameController != null)
				{
					gameController.ShowNotification("PURCHASE FAILED");
				}
			}
		}
		// Otherwise ...
		else
		{
			// Starts initialization so a later tap can succeed, while this call itself never buys.
			InitializePurchasing ();

			if(mainMenu != null)
			{
				mainMenu.ShowNotification("NOT INITIALIZED, TRY AGAIN LATER");
			}
			else if(gameController != null)
			{
				gameController.ShowNotification("NOT INITIALIZED, TRY AGAIN LATER");
			}
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
        // Consumable branches only set rewardId and rewardAmount and fall through to the shared
        // crediting code at the end, while the non-consumable and unknown branches return early.
        int rewardId;
        int rewardAmount;

        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_1, StringComparison.Ordinal))
        {
            // Reward ids and amounts match the ProductRewardPanel captions, so offer 1 is id 1
            // with 1000 diamonds.
            rewardId = 1;
            rewardAmount = 1000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_2, StringComparison.Ordinal))
        {
            rewardId = 2;
            rewardAmount = 3350;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_3, StringComparison.Ordinal))
        {
            rewardId = 3;
            rewardAmount = 11650;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_4, StringComparison.Ordinal))
        {
            rewardId = 4;
            rewardAmount = 20000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_5, StringComparison.Ordinal))
        {
            rewardId = 5;
            rewardAmount = 40000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMONDS_OFFER_6, StringComparison.Ordinal))
        {
            rewardId = 6;
            rewardAmount = 100000;
        }
		else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DOUBLE_DIAMONDS, StringComparison.Ordinal))
		{
			rewardId = 7;
			// Saved before any UI work, so ownership persists even when neither menu nor
			// controller is assigned.
			SaveManager.Instance.state.purchaseDoubleDiamonds = true;
			SaveManager.Instance.Save();

			// During a restore the reward popup is skipped and only the owned marker in the main
			// menu is shown.
			if(!restoringPurchases)
            {
                if (mainMenu != null)
                {
                    mainMenu.PurchaseCompleted(rewardId);
                }
                else if(gameController != null)
                {
                    gameController.PurchaseCompleted(rewardId);
                }
            }
            else
            {
                if (mainMenu != null)
                {
                    mainMenu.purchaseButtonDoubleDiamonds.GetChild(1).gameObject.SetActive(true);
                }
            }

			return PurchaseProcessingResult.Complete;
		}
		else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, StringComparison.Ordinal))
		{
			rewardId = 8;
			SaveManager.Instance.state.purchaseNoAds = true;
			SaveManager.Instance.Save();

			if(!restoringPurchases)
            {
                if (mainMenu != null)
                {
                    mainMenu.PurchaseCompleted(rewardId);
                }
                else if(gameController != null)
                {
                    gameController.PurchaseCompleted(rewardId);
                }
            }
            else
            {
                if(mainMenu != null)
                {
                    mainMenu.purchaseButtonNoAds.GetChild(1).gameObject.SetActive(true);
                }
            }
			// Runs for both fresh purchases and restores.
			AdsController.instance.HideInGameBanner();

			return PurchaseProcessingResult.Complete;
		}
		else 
		{
			// An unrecognized product id shows a failure notice and is still reported as Complete.
			if(mainMenu != null)
			{
				mainMenu.ShowNotification("PURCHASE FAILED");
			}
			else if(gameController != null)
			{
				gameController.ShowNotification("PURCHASE FAILED");
			}
			return PurchaseProcessingResult.Complete;
		}

        // For example, buying offer 3 with 500 diamonds saved leaves 500 + 11650 = 12150.
        SaveManager.Instance.state.diamonds += rewardAmount;

        SaveManager.Instance.Save();

        // Consumables reach this point whatever the value of restoringPurchases, so they always
        // trigger PurchaseCompleted.
        if(mainMenu != null)
        {
            mainMenu.PurchaseCompleted(rewardId);
        }
        else if(gameController != null)
        {
            gameController.PurchaseCompleted(rewardId);
        }		
        
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		if(mainMenu != null)
		{
			mainMenu.ShowNotification("PURCHASE FAILED");
		}
		else if(gameController != null)
		{
			gameController.ShowNotification("PURCHASE FAILED");
		}
	}

	/// <summary>
	/// A restore is attempted only on iPhone and macOS players, and on other platforms an
	/// initialized call does nothing.
	/// </summary>
	public void RestorePurchases()
	{
		if(!IsInitialized())
		{
			InitializePurchasing();

			if(mainMenu != null)
            {
			    mainMenu.ShowNotification("NOT INITIALIZED, TRY AGAIN LATER");
            }
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// Set before RestoreTransactions so that transactions replayed through ProcessPurchase
			// during the restore see it, and the callback clears it.
			restoringPurchases = true;

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
				restoringPurchases = false;
				// Results are shown only in the main menu, and from the game scene the restore
				// runs without any message.
				if(mainMenu != null)
				{
					if (result)
					{
						// This does not mean anything was restored,
						// merely that the restoration process succeeded.
						mainMenu.ShowNotification("PURCHASES RESTORED");
					}
				else
					{
						// Restoration failed.
						mainMenu.ShowNotification("RESTORING FAILED");
					}
				}
            });
		}
	}
}

/*
 * Drives the store buttons: on first enable it fills the price label from the Purchaser's cached
 * localized prices. Its click handlers either open a confirmation dialog or, once confirmed, start
 * a store purchase through the shared Purchaser. In both handlers index 0 is the double-diamonds
 * product and 1 the no-ads product.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : MonoBehaviour 
{
	/// <summary>
	/// Index into Purchaser.productsPrices, where 0 to 5 are the diamond offers, 6 is double
	/// diamonds and 7 is no ads.
	/// </summary>
	public int productId;
	public Text priceText;

	bool pricesSet;

	void OnEnable()
	{
		if(SaveManager.Instance != null && priceText != null && !pricesSet && !string.IsNullOrEmpty(SaveManager.Instance.purchaser.productsPrices[productId]))
		{
			priceText.text = SaveManager.Instance.purchaser.productsPrices[productId];
			pricesSet = true;
		}
		// Disabling the component here means OnEnable does not run on later activations unless
		// something re-enables it, so the price is read on the first activation only.
		enabled = false;
	}

	public void OnButtonClick(int index)
	{
		switch(index)
			{
			case 0:
				// The dialog goes to the main menu when one is assigned, otherwise to the game
				// scene, while the already-purchased notice appears only in the main menu.
				if(!SaveManager.Instance.state.purchaseDoubleDiamonds)
				{
					if(SaveManager.Instance.purchaser.mainMenu != null)
					{
						SaveManager.Instance.purchaser.mainMenu.ShowPurchaseDoubleDiamondsDialog();
					}
					else if(SaveManager.Instance.purchaser.gameController != null)
					{
						SaveManager.Instance.purchaser.gameController.ShowPurchaseDoubleDiamondsDialog();
					}
				}
				else
				{
					if(SaveManager.Instance.purchaser.mainMenu != null)
					{
						SaveManager.Instance.purchaser.mainMenu.ShowNotification("ITEM ALREADY PURCHASED");
					}
				}
				break;
			case 1:
				if(!SaveManager.Instance.state.purchaseNoAds)
				{
					if(SaveManager.Instance.purchaser.mainMenu != null)
					{
						SaveManager.Instance.purchaser.mainMenu.ShowPurchaseNoAdsDialog();
					}
					else if(SaveManager.Instance.purchaser.gameController != null)
					{
						SaveManager.Instance.purchaser.gameController.ShowPurchaseNoAdsDialog();
					}
				}
				else
				{
					if(SaveManager.Instance.purchaser.mainMenu != null)
					{
						SaveManager.Instance.purchaser.mainMenu.ShowNotification("ITEM ALREADY PURCHASED");
					}
				}
				break;
			}
	}

	public void OnConfirmButtonClick(int index)
	{
		switch(index)
		{
		case 0:
			SaveManager.Instance.purchaser.BuyProductID("com.elbenia.mn.doublediamonds");
			break;
		case 1:
			SaveManager.Instance.purchaser.BuyProductID("com.elbenia.mn.noads");
			break;			
		}
	}
}

/*
 * Shows a timed popup confirming a purchase reward: ShowRewardPanel picks a sprite and caption by
 * reward id, activates the panel and starts a coroutine. That coroutine hides the in-game banner,
 * fades the panel in, holds it five seconds, fades it out, restores the banner and deactivates the
 * panel. Ids 1 to 8 match the rewardId values Purchaser.ProcessPurchase produces, and the captions
 * carry the same diamond amounts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProductRewardPanel : MonoBehaviour 
{
	public CanvasGroup productRewardPanel;
	public Image productRewardImage;
    public Text productRewardText;
    public GameObject productThankYouText;
	public Sprite[] productImages;

    /// <summary>
    /// Created once and reused on every display instead of allocating a new wait each time.
    /// </summary>
    YieldInstruction wait5 = new WaitForSeconds(5);

    public void ShowRewardPanel(int id)
    {
        // The thank-you line is on by default, and only id 0 turns it off.
        productThankYouText.SetActive(true);

        // An id outside 0 to 8 matches no case and leaves the previous sprite and caption in
        // place, and productImages needs at least nine entries to cover ids up to 8.
        switch (id)
        {
            case 0:
                productThankYouText.SetActive(false);
                productRewardImage.sprite = productImages[0];
                productRewardText.text = "150 DIAMONDS REWARDED!";
                break;
            case 1:
                productRewardImage.sprite = productImages[1];
                productRewardText.text = "1 000 DIAMONDS REWARDED!";
                break;
            case 2:
                productRewardImage.sprite = productImages[2];
                productRewardText.text = "3 350 DIAMONDS REWARDED!";
                break;
            case 3:
                productRewardImage.sprite = productImages[3];
                productRewardText.text = "11 650 DIAMONDS REWARDED!";
                break;
            case 4:
                productRewardImage.sprite = productImages[4];
                productRewardText.text = "20 000 DIAMONDS REWARDED!";
                break;
            case 5:
                productRewardImage.sprite = productImages[5];
                productRewardText.text = "40 000 DIAMONDS REWARDED!";
                break;
            case 6:
                productRewardImage.sprite = productImages[6];
                productRewardText.text = "100 000 DIAMONDS REWARDED!";
                break;
            case 7:
                productRewardImage.sprite = productImages[7];
                productRewardText.text = "ALL COLLECTED DIAMONDS IN GAME WILL BE DOUBLED!";
                break;
            case 8:
                productRewardImage.sprite = productImages[8];
                productRewardText.text = "ADS WERE REMOVED!";
                break;
        }

        // Resizes the image to the chosen sprite's own pixel size, since each id can use a
        // differently sized sprite.
        productRewardImage.SetNativeSize();

        // Must come before StartCoroutine, which Unity refuses on an inactive object, and
        // deactivating at the end of the timer ends the coroutine's life with the panel.
        gameObject.SetActive(true);
        StartCoroutine(ProductRewardPanelTimer());
    }

    IEnumerator ProductRewardPanelTimer()
    {
        AdsController.instance.HideInGameBanner();
        while (productRewardPanel.alpha < 1)
        {
            // At 0.1 per frame each fade takes about ten frames.
            productRewardPanel.alpha += .1f;
            yield return null;
        }
        yield return wait5;
        while (productRewardPanel.alpha > 0)
        {
            productRewardPanel.alpha -= .1f;
            yield return null;
        }
        AdsController.instance.ShowInGameBanner();
        gameObject.SetActive(false);
    }
}

/*
 * Fills one shop row from an Item and wires its button to one of three purchase flows. The price
 * comes from the store's localized product for real-money items and from the item's own price
 * string otherwise. Advert items open a closable confirmation whose buy action starts the
 * purchase; items the player cannot afford open the item's price panel; the rest open a
 * non-closable confirmation that shows a connecting message and an activity indicator before
 * calling Store.TryPurchase. Update relies on the item cached by Setup to keep advert buttons
 * interactable only while a reward video is ready.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopItemGUI : MonoBehaviour
{
    public Text Label;
    public Text RewardText;
    public RuntimeImage RewardImage;
    public Text PriceText;
    public RuntimeImage PriceImage;
    public RuntimeImage ItemImage;
    public Button OnClickHandler;

    /// <summary>
    /// Stays null until Setup runs, so Update does nothing before then.
    /// </summary>
    public Item cachedItem;

    public void Setup(Item item)
    {
        Label.text = item.Name.Value;
        ItemImage.textureObj = item.Image;

        cachedItem = item;

        RewardText.text = item.RewardString;

        var rewardSprite = item.RewardSprite;
        // Visibility is set on both branches, so each call decides whether the reward image shows.
        if (rewardSprite == null)
        {
            RewardImage.gameObject.SetActive(false);
        }
        else
        {
            RewardImage.gameObject.SetActive(true);
            RewardImage.textureObj = rewardSprite;
        }

        if (item.PriceType == CurrencyType.RealMoney)
        {
            // The product is looked up by the item ID; if none is found, the literal text "failed"
            // is shown as the price.
            var product = IAPStoreProxy.GetProduct(item.ID);
            if (product == null)
            {
                PriceText.text = "failed";
            }
            else
            {
                PriceText.text = product.metadata.localizedPriceString;
            }
        }
        else
        {
            PriceText.text = item.PriceString;
        }

        var priceSprite = item.PriceSprite;
        if (priceSprite == null)
        {
            PriceImage.gameObject.SetActive(false);
        }
        else
        {
            PriceImage.gameObject.SetActive(true);
            PriceImage.textureObj = priceSprite;
        }

        

        OnClickHandler.interactable = true;
        // Clearing first keeps repeated Setup calls from stacking several click handlers on the
        // same button.
        OnClickHandler.onClick.RemoveAllListeners();
        OnClickHandler.onClick.AddListener(
        () =>
        {
            if (item.PriceType == CurrencyType.Advert)
            {
                ConfirmationGUI gui = RalroRoSingleton<ConfirmationGUI>.Instance;
                gui.Initialize();
                // Advert confirmations can be closed, while the paid flow below sets CanClose to
                // false.
                gui.CanClose = true;

                gui.SetBuyText(LanguageManager.Get("inapp_advert"));
                gui.SetDescription(LanguageManager.GetFormat("purchase_advert_confirmation", item.RewardInt));

                gui.CancelAction = new System.Action(OnPurchaseConfirmationCancel);
                gui.BuyAction = new System.Action(
                () =>
                {
                    gui.Inactivate();

                    Common.CurrentRewardPlacement = 0;
                    // Both callbacks given to TryPurchase are the same handler, which hides the
                    // dialog and stops the indicator.
                    Store.TryPurchase(item, new System.Action(OnPurchaseConfirmationCancel), new System.Action(OnPurchaseConfirmationCancel));
                });

                gui.Draw();

                // The button stays non-interactable while no reward video is ready; Update then
                // re-checks this every frame.
                OnClickHandler.interactable = TinyAds.IsRewardVideoReadyToShow;
            }
            else if (!Store.HasEnoughCurrency(item))
            {
                item.OpenPricePanel();
            }
            else
            {
                ConfirmationGUI gui = RalroRoSingleton<ConfirmationGUI>.Instance;
                gui.Initialize();
                gui.CanClose = false;
                
                // The price shown in the dialog is the row's current PriceText, i.e. the localized
                // store string or the item's price string.
                gui.SetPrice(PriceText.text);
                // Only Gem and Gold rewards set a description here, and only Gold also copies the
                // price sprite into the dialog.
                if (item.RewardType == CurrencyType.Gem)
                {
                    gui.SetDescription(LanguageManager.GetFormat("purchase_gem_confirmation", item.RewardInt, PriceText.text));
                }
                else if (item.RewardType == CurrencyType.Gold)
                {
                    gui.SetPriceSprite(item.PriceSprite);
                    gui.SetDescription(LanguageManager.GetFormat("purchase_gold_confirmation", item.RewardInt, PriceText.text));
                }

                gui.CancelAction = new System.Action(OnPurchaseConfirmationCancel);
                gui.BuyAction = new System.Action(
                () =>
                {
                    // Disabling the dialog and hiding its buttons before the purchase starts keeps
                    // a second buy press from reaching the store while the connecting message is
                    // shown.
                    gui.Inactivate();
                    gui.HideButtons();
                    gui.SetDescription(LanguageManager.Get("connecting_to_store"));

                    Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
                    Handheld.StartActivityIndicator();

                    Store.TryPurchase(item, new System.Action(OnPurchaseConfirmationCancel), new System.Action(OnPurchaseConfirmationCancel));
                });

                gui.Draw();
            }
        });
    }

    public void Update()
    {
        // Runs every frame so an advert button turns interactable as soon as a reward video
        // becomes ready.
        if (cachedItem != null && cachedItem.PriceType == CurrencyType.Advert)
        {
            OnClickHandler.interactable = TinyAds.IsRewardVideoReadyToShow;
        }
    }

    /// <summary>
    /// Shared by the cancel action and both purchase callbacks in both flows, so it also runs when
    /// no indicator was started.
    /// </summary>
    void OnPurchaseConfirmationCancel()
    {
        RalroRoSingleton<ConfirmationGUI>.Instance.Hide();
        Handheld.StopActivityIndicator();
    }
}

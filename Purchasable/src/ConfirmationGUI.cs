/*
 * A singleton confirmation dialog, loaded from a prefab and parented to a canvas once its
 * singleton setup finishes. Callers run Initialize to clear the previous dialog's actions, images
 * and flags. They then use the setters to fill in the image, prices, texts, actions and visible
 * buttons, and call Draw to turn that state into button visibility, spacing and panel layout. Each
 * button handler is ignored while IsActive is false; otherwise it runs its assigned action and
 * then hides the dialog when CanClose is set.
 */
using RalroRo.Attributes;
using RalroRo.Store;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using RalroRo;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ConfirmationGUI")]
public class ConfirmationGUI : RalroRoSingleton<ConfirmationGUI>
{
    public Canvas DefaultCanvas;
    public GameObject ItemImageObject;
    public RuntimeImage ItemImage;
    public Text ItemDescription;
    public HorizontalLayoutGroup ItemHorizontalGroup;

    public GameObject CancelButton;
    public GameObject CloseButton;
    public Text CloseButtonText;
    public GameObject BuyButton;
    public Text BuyButtonText;
    public Text UseButtonText;
    public Text YesButtonText;
    /// <summary>
    /// Only used when DefaultCanvas is unassigned, as the layer passed to ScreenSpaceCanvas.Get.
    /// </summary>
    public int CanvasLayer = 200;
        
    /// <summary>
    /// Applied to the item row's left padding only by SetImageSprite; Initialize puts it back to 0,
    /// so rows without an image get no extra padding.
    /// </summary>
    public int AdditionalLeftPadding = 15;
       
    public HorizontalLayoutGroup HorizontalGroup;
    /// <summary>
    /// Index 0 is the button row spacing without a Use button and index 1 the spacing with one, so
    /// at least two entries are needed.
    /// </summary>
    public int[] Spacings;

    public Action CancelAction, BuyAction, UseAction, YesAction;

    public RuntimeImage BuyButtonImage, UseButtonImage;

    public GameObject UseButton, YesButton;

    /// <summary>
    /// basically show and hide action
    /// </summary>
    public bool CanClose;

    /// <summary>
    /// Initialize sets this to true and Inactivate to false; while false, every button handler
    /// returns without running its action or hiding.
    /// </summary>
    public bool IsActive;
    public bool CancelVisible, CloseVisible, BuyVisible;

    [NonSerialized][HideInInspector] public Canvas CurrentCanvas;
      
    /// <summary>
    /// These two arrays are indexed 0 without a header and 1 with one, so each needs at least two
    /// entries.
    /// </summary>
    public int[] ContentTop;
    public int[] PanelSize; 

    public GameObject Header;
    public Text HeaderText;
    public RectTransform Panel;
    public RectTransform Content;
         
    bool IsHeaderTextSet;
    /// <summary>
    /// While false, Draw replaces the Yes label with the localized default whenever a YesAction is
    /// set.
    /// </summary>
    bool IsYesTextChanged;

    public static bool AlwaysActive;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        // An assigned DefaultCanvas wins; the shared screen-space canvas at CanvasLayer is only
        // the fallback.
        CurrentCanvas = DefaultCanvas;
        if (CurrentCanvas == null)
        {
            CurrentCanvas = ScreenSpaceCanvas.Get(CanvasLayer);
        }

        // Passing false keeps the prefab's local position, scale and anchors under the new canvas
        // instead of preserving its world placement.
        cachedTransform.SetParent(CurrentCanvas.transform, false);
    }

    /// <summary>
    /// Call this before setting up each new dialog, because actions, images and the header/Yes
    /// flags otherwise carry over. CanClose is not reset here.
    /// </summary>
    public void Initialize()
    {
        cachedGameObject.SetActive(true);

        // Clearing the textures makes Draw hide the item image and price icons unless a setter
        // supplies them again.
        ItemImage.textureObj = null;
        ItemHorizontalGroup.padding.left = 0;
         
        CancelAction = null;
        BuyAction = null;
        UseAction = null;
        YesAction = null;

        BuyButtonImage.textureObj = null;
        UseButtonImage.textureObj = null;

        IsActive = true;
        CancelVisible = true;
        CloseVisible = true;
        BuyVisible = true;

        IsHeaderTextSet = false;
        IsYesTextChanged = false;
        AlwaysActive = false;
    }

    public void SetImageSprite(RalroRoBundleObject textureObj)
    {
        ItemImage.textureObj = textureObj;
        ItemHorizontalGroup.padding.left = AdditionalLeftPadding;
    }

    public void SetPrice(int priceInt)
    {
        // The same price is formatted into both the buy and use labels; a later SetBuyText
        // overwrites only the buy label.
        BuyButtonText.text = LanguageManager.GetFormat("yes", priceInt);
        UseButtonText.text = LanguageManager.GetFormat("use", priceInt);
    }

    public void SetPrice(string priceInt)
    {
        BuyButtonText.text = LanguageManager.GetFormat("yes", priceInt);
        UseButtonText.text = LanguageManager.GetFormat("use", priceInt);
    }

    public void SetCancelText(string text)
    {
        CloseButtonText.text = text;
    }

    public void SetBuyText(string text)
    {
        BuyButtonText.text = text;
    }

    public void SetHeaderText(string text)
    {
        HeaderText.text = text;
        IsHeaderTextSet = true;
    }

    public void SetYesText(string text)
    {
        YesButtonText.text = text;
        IsYesTextChanged = true;
    }

    public void SetPriceSprite(RalroRoBundleObject textureObj)
    {
        BuyButtonImage.textureObj = textureObj;
        UseButtonImage.textureObj = textureObj;
    }

    public void SetDescription(string description)
    {
        ItemDescription.text = description;
    }

    public void HideCancel()
    {
        CancelVisible = false;
    }

    public void Inactivate()
    {
        IsActive = false;
    }

    /// <summary>
    /// Visibility comes from the state at the moment of the call, so run this after all setters.
    /// For example, with no UseAction the Use button is hidden and Spacings[0] is used.
    /// </summary>
    public void Draw()
    {
        BuyButtonImage.gameObject.SetActive(BuyButtonImage.textureObj != null);
        UseButtonImage.gameObject.SetActive(UseButtonImage.textureObj != null);
        
        ItemImageObject.SetActive(ItemImage.textureObj != null);

        if (UseAction == null)
        {
            UseButton.SetActive(false);
            HorizontalGroup.spacing = Spacings[0];
        }
        else
        {
            UseButton.SetActive(true);
            HorizontalGroup.spacing = Spacings[1];
        }

        BuyButton.SetActive(BuyVisible);
        CancelButton.SetActive(CancelVisible);
        CloseButton.SetActive(CloseVisible);
        YesButton.SetActive(YesAction != null);

        if (YesAction != null && !IsYesTextChanged)
        {
            YesButtonText.text = LanguageManager.Get("yes_label");
        }

        Header.SetActive(IsHeaderTextSet);
        // With a header set, index 1 selects PanelSize[1] for the panel height and ContentTop[1]
        // for the content's Y position; otherwise both use index 0.
        int headerIndex = IsHeaderTextSet ? 1 : 0;
        Panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PanelSize[headerIndex]);
        Content.anchoredPosition = Content.anchoredPosition.SetY(ContentTop[headerIndex]);
    }

    /// <summary>
    /// Deactivates every button directly without touching the visibility flags, so a later Draw
    /// shows them again according to those flags.
    /// </summary>
    public void HideButtons()
    {
        CloseButton.SetActive(false);
        UseButton.SetActive(false);
        CancelButton.SetActive(false);
        BuyButton.SetActive(false);
        YesButton.SetActive(false);
    }

    public void OnCancelButton()
    {
        if (!IsActive)
            return;

        // The action runs before Hide, and actions are not cleared on hide; they stay until the
        // next Initialize.
        if (CancelAction != null)  
            CancelAction();

        if (CanClose)
            Hide();
    }

    public void OnBuyButton()
    {
        if (!IsActive)
            return;

        if (BuyAction != null)
            BuyAction();

        if (CanClose)
            Hide();
    }

    public void OnYesButton()
    {
        if (!IsActive)
            return;

        if (YesAction != null)
            YesAction();

        if (CanClose)
            Hide();
    }
     
    public void OnUseButton()
    {
        if (!IsActive)
            return;

        if (UseAction != null)
            UseAction();

        if (CanClose)
            Hide();
    }

    /// <summary>
    /// Only deactivates the object; the dialog's state is left for Initialize to reset.
    /// </summary>
    public void Hide()
    {
        cachedGameObject.SetActive(false);
    }
}

/*
 * Runs a reusable purchase and confirmation dialog. A caller starts with Initialize, sets texts,
 * images, action delegates and visibility flags, and then calls Draw so the widgets match that
 * state. Each button handler ignores clicks unless IsActive is set, runs its action, and hides the
 * dialog only when CanClose is set. At init the dialog parents itself to DefaultCanvas, or to an
 * overlay canvas at CanvasLayer when none is assigned.
 */
using RalroRo.Attributes;
using System;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/PurchaseGUI")]
public class PurchaseGUI : RalroRoSingleton<PurchaseGUI>
{
    const int DEFAULT_CANVAS_LAYER = 75;

    public Canvas DefaultCanvas;
    public GameObject ItemImageObject;
    public RuntimeImage ItemImage;
    public Text ItemDescription;
    public HorizontalLayoutGroup ItemHorizontalGroup;
    public GameObject CancelButton, CloseButton;
    public Text CloseButtonText;
    public GameObject BuyButton;
    public Text BuyButtonText;
    public RuntimeImage BuyButtonImage;
    public GameObject UseButton;
    public Text UseButtonText;
    public RuntimeImage UseButtonImage;
    public Text YesButtonText;
    public HorizontalLayoutGroup HorizontalGroup;
    public int[] Spacings;
    [NonSerialized]
    [HideInInspector]
    public Canvas CurrentCanvas;

    public Action CancelAction;
    public Action BuyAction;
    public Action UseAction;
    public Action YesAction;
    public GameObject YesButton;

    /// <summary>
    /// Initialize does not reset this flag, so its value carries over from one use of the dialog to
    /// the next.
    /// </summary>
    public bool CanClose;
    public bool IsActive;
    public bool CancelVisible;
    public bool CloseVisible;
    public bool BuyVisible;

    public int[] ContentTop;
    public int[] PanelSize;
    public GameObject Header;
    public Text HeaderText;
    public RectTransform Panel;
    public RectTransform Content;
    /// <summary>
    /// Set by SetHeaderText and cleared by Initialize. Draw uses it to choose the header layout.
    /// </summary>
    private bool IsHeaderTextSet;
    private bool IsYesTextChanged;

    [HierarchyResolve(Pattern = "ImageText", FilterType = HierarchyFilterTypeEnum.Child)]
    public GameObject ImageTextObject;
    [HierarchyResolve]
    public Text ImageText;

    public static bool AlwaysActive;

    public int CanvasLayer = DEFAULT_CANVAS_LAYER;
    public int AdditionalLeftPadding = 15;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        CurrentCanvas = DefaultCanvas;
        // The fallback overlay canvas uses CanvasLayer, which is 75 unless changed in the
        // Inspector.
        if (CurrentCanvas == null) { CurrentCanvas = OverlayCanvas.Get(CanvasLayer, false, true); }
        cachedTransform.SetParent(CurrentCanvas.transform, false);
    }

    /// <summary>
    /// Resets images, actions, flags and visibility, but not the text fields. A caller that skips a
    /// text setter sees the previous use's text.
    /// </summary>
    public void Initialize()
    {
        cachedGameObject.SetActive(true);
        ItemImage.textureObj = null;
        // The padding stays at 0 without an item image. SetImageSprite raises it to
        // AdditionalLeftPadding, 15 by default.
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
        ImageTextObject.SetActive(false);
    }

    public void SetImageSprite(RalroRoBundleObject textureObj)
    {
        ItemImage.textureObj = textureObj;
        ItemHorizontalGroup.padding.left = AdditionalLeftPadding;
    }

    /// <summary>
    /// Both overloads format the same price into the "yes" and "use" labels. SetBuyText called
    /// afterwards replaces only the buy label.
    /// </summary>
    public void SetPrice(int priceInt)
    {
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

    public void SetImageText(string text)
    {
        ImageTextObject.SetActive(true);
        ImageText.text = text;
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

    /// <summary>
    /// IsYesTextChanged stops Draw from replacing this text with the default yes_label.
    /// </summary>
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

    /// <summary>
    /// Until the next Initialize, every button handler returns without acting.
    /// </summary>
    public void Inactivate()
    {
        IsActive = false;
    }

    /// <summary>
    /// Builds all visibility from the current state. Each image appears only when its texture is
    /// set, and the use button appears only when UseAction is set.
    /// </summary>
    public void Draw()
    {
        BuyButtonImage.gameObject.SetActive(BuyButtonImage.textureObj != null);
        UseButtonImage.gameObject.SetActive(UseButtonImage.textureObj != null);
        ItemImageObject.SetActive(ItemImage.textureObj != null);
        if (UseAction == null)
        {
            UseButton.SetActive(false);
            // Spacings[0] applies without a use button and Spacings[1] with one, so Spacings needs
            // two entries.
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
        // Index 1 means a header is shown. It chooses entries in PanelSize and ContentTop, so each
        // array needs two values.
        var index = IsHeaderTextSet ? 1 : 0;
        Panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PanelSize[index]);
        Content.anchoredPosition = Content.anchoredPosition.SetY(ContentTop[index]);
    }

    /// <summary>
    /// Turns all five buttons off directly. A later Draw turns them on again according to the
    /// state.
    /// </summary>
    public void HideButtons()
    {
        CloseButton.SetActive(false);
        UseButton.SetActive(false);
        CancelButton.SetActive(false);
        BuyButton.SetActive(false);
        YesButton.SetActive(false);
    }

    /// <summary>
    /// All four handlers run their action before hiding, so the action runs while the dialog is
    /// still active.
    /// </summary>
    public void OnCancelButton()
    {
        if (!IsActive) return;
        if (CancelAction != null) { CancelAction(); }
        if (CanClose) { Hide(); }
    }


    public void OnBuyButton()
    {
        if (!IsActive) return;
        if (BuyAction != null) { BuyAction(); }
        if (CanClose) { Hide(); }
    }

    public void OnYesButton()
    {
        if (!IsActive) return;
        if (YesAction != null) { YesAction(); }
        if (CanClose) { Hide(); }
    }

    public void OnUseButton()
    {
        if (!IsActive) return;
        if (UseAction != null) { UseAction(); }
        if (CanClose) { Hide(); }
    }

    /// <summary>
    /// Only deactivates the object. The actions and flags stay until the next Initialize.
    /// </summary>
    public void Hide()
    {
        cachedGameObject.SetActive(false);
    }
}

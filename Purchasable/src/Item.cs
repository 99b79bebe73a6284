/*
 * Describes a shop item that protobuf-net serializes by member tags 1 to 9, with RewardItem,
 * ArrowData and TrapData carried as subtypes under tags 10 to 12. Each item pairs a price in one
 * currency with a reward in another. The string, rounded-int and sprite properties turn either
 * amount into display text and icons through LanguageManager and Store. OpenPricePanel routes to
 * the matching shop page, and OnPurchaseSuccess grants the reward.
 */
using System;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// Subtype tags 10 to 12 identify the concrete class in serialized data, so they must stay distinct
/// from the member tags.
/// </summary>
[Serializable,ProtoContract,ProtoInclude(10,typeof(RewardItem)), ProtoInclude(11, typeof(ArrowData)), ProtoInclude(12, typeof(TrapData))]
public class Item
{
    [ProtoMember(1)]
    public string ID;
    [ProtoMember(2)]
    public LanguageKey Name;
    [ProtoMember(3)]
    public LanguageKey Description;
    [ProtoMember(4)]
    public RalroRoBundleObject Image;
    [ProtoMember(5)]
    public CurrencyType PriceType;
    [ProtoMember(6)]
    public float Price;
    [ProtoMember(7)]
    public CurrencyType RewardType;
    [ProtoMember(8)]
    public float Reward;

    [ProtoMember(9)]
    public string AdvertText;

    public Item()
    {
        // Every new item gets a fresh GUID string as its ID, and both language keys start empty
        // rather than null.
        ID = Guid.NewGuid().ToString();
        Name = new LanguageKey(string.Empty);
        Description = new LanguageKey(string.Empty);
    }

    public string PriceString
    {
        get
        {
            // Only Gold prices are rounded, so 99.6 reads "100" while a Gem price of 99.6 stays
            // "99.6". Advert prices show localized text instead of a number.
            switch (PriceType)
            {
                case CurrencyType.RealMoney:
                    return Price.ToString();
                case CurrencyType.Gold:
                    return PriceInt.ToString();
                case CurrencyType.Gem:
                    return Price.ToString();
                case CurrencyType.Advert:
                    return LanguageManager.Get("inapp_advert");
                default:
                    return Price.ToString();
            }
        }
    }

    public int PriceInt
    {
        get
        {
            return Mathf.RoundToInt(Price);
        }
    }

    public RalroRoBundleObject PriceSprite
    {
        get
        {
            return Store.GetImage(PriceType);            
        }
    }

    public void OpenPricePanel()
    {
        // Only Gold and Gem open a shop page. Any other price currency does nothing.
        switch (PriceType)
        {
            case CurrencyType.Gold:
                RalroRoSingleton<ShopGUI>.Instance.ShowGold();
                break;
            case CurrencyType.Gem:
                RalroRoSingleton<ShopGUI>.Instance.ShowGem();
                break;
        }
    }

    public string RewardString
    {
        get
        {
            switch (RewardType)
            {
                case CurrencyType.RealMoney:
                    return Reward.ToString();
                case CurrencyType.Gold:
                    return RewardInt.ToString();
                case CurrencyType.Gem:
                    return Reward.ToString();
                case CurrencyType.Advert:
                    return LanguageManager.Get("inapp_advert");
                default:
                    return Reward.ToString();
            }
        }
    }

    public int RewardInt
    {
        get
        {
            return Mathf.RoundToInt(Reward);
        }
    }

    public RalroRoBundleObject RewardSprite
    {
        get
        {
            return Store.GetImage(RewardType);
        }
    }

    public virtual void OnPurchaseSuccess()
    {
        // Gem, Gold and XP add the rounded reward, and SpeedUp ignores the amount. Any other
        // reward type grants nothing here.
        switch (RewardType)
        {
            case CurrencyType.Gem:
                TinyData.Instance.PremiumEvent += RewardInt;
                break;
            case CurrencyType.Gold:
                TinyData.Instance.GoldEvent += RewardInt;
                break;
            case CurrencyType.XP:
                TinyData.Instance.XPEvent += RewardInt;
                break;
            case CurrencyType.SpeedUp:
                RalroRoSingleton<SmithGUI>.Instance.ForceSpeedUp();
                break;
        }
    }
}

using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    // Shop purchases as ShopItemGUI and BowInformationGUI make them: Store.TryPurchase on the item.
    public class PurchaseTests
    {
        /// <summary>
        /// The notification panel and its canvas, GUI prefabs (engine content, absent here): the
        /// shop's messages go to it.
        /// </summary>
        internal static void NotificationPanel()
        {
            var panel = new GameObject("NotificationGUI");
            var gui = panel.AddComponent<NotificationGUI>();
            gui.Text = panel.AddComponent<Text>();
            gui.BasePanel = panel.AddComponent<RuntimeImage>();
            gui.Content = panel.AddComponent<HerpElement>();
            typeof(NotificationGUI).GetField("mainCanvas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, new GameObject("Canvas").AddComponent<Canvas>());
        }

        static Item ShopItem(CurrencyType priceType, int price, CurrencyType rewardType, int reward)
        {
            return new Item { ID = "test_item", PriceType = priceType, Price = price, RewardType = rewardType, Reward = reward };
        }

        static int Balance(CurrencyType type)
        {
            return type == CurrencyType.Gold ? TinyData.Instance.Gold : TinyData.Instance.Premium;
        }

        static void SetBalance(CurrencyType type, int value)
        {
            if (type == CurrencyType.Gold)
                TinyData.Instance.Gold = value;
            else
                TinyData.Instance.Premium = value;
        }

        // Exactly the price is enough: it is taken, the item's reward is given and the save written.
        [Theory]
        [InlineData(CurrencyType.Gold, CurrencyType.Gem)]
        [InlineData(CurrencyType.Gem, CurrencyType.Gold)]
        public void Purchase_with_enough_currency_takes_the_price_and_gives_the_reward(CurrencyType priceType, CurrencyType rewardType)
        {
            World.Fresh();
            NotificationPanel();
            Item item = ShopItem(priceType, 30, rewardType, 500);
            SetBalance(priceType, 30);
            SetBalance(rewardType, 7);
            bool succeeded = false, failed = false;

            Store.TryPurchase(item, () => succeeded = true, () => failed = true);

            Assert.True(succeeded);
            Assert.False(failed);
            Assert.Equal(0, Balance(priceType));
            Assert.Equal(507, Balance(rewardType));
            // Written: a new process reads the same balances.
            StorageManager.ClearAll();
            TinyData.RecacheInstance();
            Assert.Equal(0, Balance(priceType));
            Assert.Equal(507, Balance(rewardType));
        }

        // ShopItemGUI asks Store.HasEnoughCurrency first: one short of the price is refused and
        // nothing changes.
        [Theory]
        [InlineData(CurrencyType.Gold)]
        [InlineData(CurrencyType.Gem)]
        public void Purchase_without_enough_currency_is_refused_and_changes_nothing(CurrencyType priceType)
        {
            World.Fresh();
            NotificationPanel();
            CurrencyType rewardType = priceType == CurrencyType.Gold ? CurrencyType.Gem : CurrencyType.Gold;
            Item item = ShopItem(priceType, 30, rewardType, 500);
            SetBalance(priceType, 29);
            SetBalance(rewardType, 7);

            Assert.False(Store.HasEnoughCurrency(item));

            Assert.Equal(29, Balance(priceType));
            Assert.Equal(7, Balance(rewardType));
        }

        // The billing stand-in answers unpaid: with no store, and with a store that declines the
        // payment, the purchase fails and grants nothing (no gems, adverts stay on).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Real_money_purchase_unpaid_fails_and_grants_nothing(bool storeAvailable)
        {
            World.Fresh();
            NotificationPanel();
            FieldInfo controller = typeof(IAPStoreProxy).GetField("s_Controller", BindingFlags.Static | BindingFlags.NonPublic);
            Item item = ItemSettings.Instance.Items.Find(p => p.PriceType == CurrencyType.RealMoney) ?? ShopItem(CurrencyType.RealMoney, 1, CurrencyType.Gem, 100);
            if (item.RewardType != CurrencyType.Gem)
                item = ShopItem(CurrencyType.RealMoney, 1, CurrencyType.Gem, 100);
            int gems = TinyData.Instance.Premium;
            bool succeeded = false, failed = false;
            UnityPurchasing.TestStoreAvailable = storeAvailable;
            try
            {
                Store.TryPurchase(item, () => succeeded = true, () => failed = true);
                if (storeAvailable)
                    Assert.NotNull(controller.GetValue(null));
            }
            finally
            {
                UnityPurchasing.TestStoreAvailable = false;
                controller.SetValue(null, null);
            }

            Assert.False(succeeded);
            Assert.True(failed);
            Assert.Equal(gems, TinyData.Instance.Premium);
            Assert.False(TinyData.Instance.AdDisabled);
        }

        // BowInformationGUI.Buy buys the bow with gold; equipping it (one bow per setting) sets the
        // arrow limits the smith and the level read.
        [Fact]
        public void Bow_bought_with_gold_and_equipped_sets_the_arrow_limits()
        {
            World.Fresh();
            NotificationPanel();
            TinyData data = TinyData.Instance;
            BowInfo bow = Bows.Instance.BowInfos[1];
            Assert.False(data.BowList[1].Bought);
            Assert.Equal(CurrencyType.Gold, bow.PriceType);
            data.XP = bow.XPRequired;
            data.Gold = bow.PriceInt + 1;
            Assert.True(bow.CanBeBought);
            bool bought = false;

            Store.TryPurchase(bow, () => bought = true, null);

            Assert.True(bought);
            Assert.Equal(1, data.Gold);

            // What OnBuySuccess / OnEquipButton store: the bow owned and the only one equipped in its group.
            data.BowList[1].Bought = true;
            for (int i = 0; i < Bows.BowBySetting; i++)
            {
                data.BowList[i].Equipped = i == 1;
            }
            Assert.Same(bow, Bows.CurrentSettingBow);
            Assert.Equal(1, Bows.BowIndexBySetting(0));
            Assert.Equal(bow.NormalArrowQuantity, data.Arrows[0].MaxQuantityByCurrentBow);
            Assert.Equal(bow.SpecialArrowQuantity, data.Arrows[1].MaxQuantityByCurrentBow);
        }
    }
}

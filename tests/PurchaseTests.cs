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

        // Exactly the price is enough: it is taken, the item's reward is given and the save written.
        [Fact]
        public void Purchase_with_enough_currency_takes_the_price_and_gives_the_reward()
        {
            World.Fresh();
            NotificationPanel();
            Item item = ShopItem(CurrencyType.Gem, 30, CurrencyType.Gold, 500);
            TinyData.Instance.Premium = 30;
            TinyData.Instance.Gold = 7;
            bool succeeded = false, failed = false;

            Store.TryPurchase(item, () => succeeded = true, () => failed = true);

            Assert.True(succeeded);
            Assert.False(failed);
            Assert.Equal(0, TinyData.Instance.Premium);
            Assert.Equal(507, TinyData.Instance.Gold);
            // Written: a new process reads the same balances.
            StorageManager.ClearAll();
            TinyData.RecacheInstance();
            Assert.Equal(0, TinyData.Instance.Premium);
            Assert.Equal(507, TinyData.Instance.Gold);
        }

        // ShopItemGUI asks Store.HasEnoughCurrency first: one short of the price is refused with a
        // notice.
        [Fact]
        public void Purchase_without_enough_currency_is_refused_with_a_notice()
        {
            World.Fresh();
            NotificationPanel();
            Item item = ShopItem(CurrencyType.Gold, 30, CurrencyType.Gem, 500);
            TinyData.Instance.Gold = 29;

            Assert.False(Store.HasEnoughCurrency(item));

            Assert.Equal(LanguageManager.Get("purchase_failed_gold"), NotificationGUI.Instance.Text.text);
        }

        // A gem pack bought for real money through the shop (IAPStoreProxy): the billing stand-in
        // answers unpaid, with no store and with a store that declines, and then grants nothing; once
        // the store approves, the pack's gems are paid once and adverts turn off.
        [Fact]
        public void Gem_pack_pays_its_gems_once_the_store_approves_the_payment()
        {
            World.Fresh();
            NotificationPanel();
            FieldInfo controller = typeof(IAPStoreProxy).GetField("s_Controller", BindingFlags.Static | BindingFlags.NonPublic);
            Item pack = ItemSettings.Instance.Items.Find(p => p.ID == "gem_pack_1");
            int gems = TinyData.Instance.Premium;
            int paid = 0, failed = 0;
            try
            {
                Store.TryPurchase(pack, () => paid++, () => failed++);
                UnityPurchasing.TestStoreAvailable = true;
                Store.TryPurchase(pack, () => paid++, () => failed++);
                Assert.Equal(2, failed);
                Assert.Equal(gems, TinyData.Instance.Premium);
                Assert.False(TinyData.Instance.AdDisabled);

                UnityPurchasing.TestApprovePurchase = id => id == pack.ID;
                Store.TryPurchase(pack, () => paid++, () => failed++);
            }
            finally
            {
                UnityPurchasing.TestStoreAvailable = false;
                UnityPurchasing.TestApprovePurchase = null;
                controller.SetValue(null, null);
            }

            Assert.Equal(1, paid);
            Assert.Equal(2, failed);
            Assert.Equal(gems + pack.RewardInt, TinyData.Instance.Premium);
            Assert.True(TinyData.Instance.AdDisabled);
        }

        // BowInformationGUI.Buy buys the bow with gold.
        [Fact]
        public void Bow_bought_with_gold_takes_its_price()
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
        }
    }
}

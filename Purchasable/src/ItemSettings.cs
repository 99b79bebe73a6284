/*
 * Asset listing store items and reward items, flag colors and the base store limit; AdvertItem
 * finds the gem_pack_0 item once and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSettings : ScriptableObjectBase<ItemSettings>
{
	public List<Item> Items = new List<Item>();
	public List<RewardItem> RewardItems = new List<RewardItem>();
	
	public Color GoldFlag;
	public Color GemFlag;
	
	public int DefaultStoreLimit;
	
	private static Item s_AdvertItem;
	public static Item AdvertItem
	{
		get 
		{
			// A failed lookup leaves null cached, so the search repeats on the next read.
			if(s_AdvertItem == null)
			{
				s_AdvertItem = ItemSettings.Instance.Items.Find(p => p.ID == "gem_pack_0");
			}
			return s_AdvertItem;
		}
	}
}

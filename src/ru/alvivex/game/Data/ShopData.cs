/*
 * Shop settings with a skin list and a text-skin list, each with its own price chest, plus a
 * free-money chest; the getters choose between the pairs by SkinType.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Data.Static.Chest;

namespace ru.alvivex.game.Data
{
    [Serializable]
    public class ShopData
    {
        public bool IsEnabled;
        public List<ResourceStaticData> Skins;
        public List<ResourceStaticData> TextSkins;
        public ChestStaticData SkinPriceChest;
        public ChestStaticData TextSkinPriceChest;
        public ChestStaticData FreeMoneyChest;

        public List<ResourceStaticData> GetSkins(SkinType skinType)
        {
            // Any value other than TextSkin selects the regular skins, and the same holds for the
            // price chest below.
            return skinType == SkinType.TextSkin ? TextSkins : Skins;
        }

        public ChestStaticData GetPriceChest(SkinType skinType)
        {
            return skinType == SkinType.TextSkin ? TextSkinPriceChest : SkinPriceChest;
        }

        public int GetPrice(SkinType skinType)
        {
            // The price is the Amount of the chosen chest's first price entry.
            return GetPriceChest(skinType).Price[0].Amount;
        }
    }
}

/*
 * Chest assets: a resource price, items with a random amount range, a fixed reward, and optional
 * store data. ChestsManager reads Price, ConstantReward and Items to change a profile, and
 * ShopManager and AdsManager read ProductId and ConstantReward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ru.alvivex.core.Data.Static.Chest
{
    [Serializable]
    public class ChestResourceData
    {
        public ResourceStaticData Resource;
        public int Amount;

        public string Ident
        {
            // Null when no Resource is assigned.
            get { return Resource != null ? Resource.Ident : null; }
        }

        public string StringAmount
        {
            // Formatted with the current culture.
            get { return Amount.ToString(); }
        }
    }

    [Serializable]
    public class ChestItemData
    {
        public ResourceStaticData Resource;
        public int MinAmount;
        /// <summary>
        /// ChestsManager gives exactly MinAmount when this is below MinAmount.
        /// </summary>
        public int MaxAmount;
    }

    public class ChestStaticData : ScriptableObject
    {
        public List<ChestResourceData> Price = new List<ChestResourceData>();
        public List<ChestItemData> Items = new List<ChestItemData>();
        public List<ChestResourceData> ConstantReward = new List<ChestResourceData>();
        /// <summary>
        /// Set for a chest sold in the store; StorePrice is then its price as the store shows it.
        /// </summary>
        public string ProductId;
        public string StorePrice;

        public string GetStringPrice()
        {
            return StorePrice;
        }
    }
}

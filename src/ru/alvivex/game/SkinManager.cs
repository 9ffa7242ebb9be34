/*
 * Decides which skins of each SkinType a user can see, select or unlock, using shop data and
 * filters from the static data container and the user data in God. GetAvailableSkins is the core
 * filter: an owned skin always passes, and an unowned one passes unless the last filter entry for
 * it needs more attempts than the user has made. The locked checks mean available but not owned.
 * UnlockRandomSkin checks the type's price chest, then charges through ChestsManager, grants a
 * random locked skin, activates it and reports it. Activation stores the skin's ident in one of
 * two user fields, chosen by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game
{
    public class SkinManager : MonoBehaviour, IBaseManager
    {
        public List<ResourceStaticData> GetAvailableSkins(SkinType skinType)
        {
            List<ResourceStaticData> skinsCollection = SingletonBehaviour<GameManager>.instance
                .GetManager<GameStaticDataContainer>().ShopData.GetSkins(skinType);
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;
            // Read once, so every skin in the list is checked against the same count.
            int attemptsCount = userData.AttemptsCount;
            return skinsCollection.Where(resourceStaticData =>
            {
                if (userData.HasItem(resourceStaticData, 1u))
                {
                    return true;
                }

                // FindLast lets a later entry for the same skin override earlier ones.
                SkinFilterByAttemptsCount skinFilter = SingletonBehaviour<GameManager>.instance
                    .GetManager<GameStaticDataContainer>().GameParams
                    .CurrentSkinsFilterByAttemptsCount.FindLast(filter =>
                        filter.SkinResourceStaticData == resourceStaticData);

                // A skin with no filter entry is always available.
                if (skinFilter == null)
                {
                    return true;
                }

                int skinFilterAttemptsCount = skinFilter.AttemptsCount;

                // For example, a filter of 5 hides the skin at 4 attempts and shows it at 5 or
                // more.
                return attemptsCount >= skinFilterAttemptsCount;
            }).ToList();
        }

        public bool HasLockedAnything()
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;

            // Checks every SkinType value and stops at the first type with an available skin the
            // user does not own.
            foreach (SkinType type in Enum.GetValues(typeof(SkinType)))
            {
                if (GetAvailableSkins(type).FindAll(data => userData.HasItem(data, 1u) == false).Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasLockedSkins(SkinType type)
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;

            return GetAvailableSkins(type)
                .FindAll(data => userData.HasItem(data, 1u) == false)
                .Count > 0;
        }

        public bool CanUnlockAnything()
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;

            foreach (SkinType type in Enum.GetValues(typeof(SkinType)))
            {
                var chest = SingletonBehaviour<GameManager>.instance
                    .GetManager<GameStaticDataContainer>().ShopData.GetPriceChest(type);

                // This checks affordability of each type's price chest only; whether an unowned
                // skin remains is checked in UnlockRandomSkin.
                if (SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().CanOpenChest(chest, userData))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanUnlockRandomSkin(SkinType type)
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;
            var chest = SingletonBehaviour<GameManager>.instance
                .GetManager<GameStaticDataContainer>().ShopData.GetPriceChest(type);

            return SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().CanOpenChest(chest, userData);
        }

        /// <summary>
        /// Returns null when the chest cannot be opened or no unowned available skin is left;
        /// nothing is charged in either case.
        /// </summary>
        public ResourceStaticData UnlockRandomSkin(SkinType type)
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;
            var chest = SingletonBehaviour<GameManager>.instance
                .GetManager<GameStaticDataContainer>().ShopData.GetPriceChest(type);

            if (SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().CanOpenChest(chest, userData))
            {
                var availableSkins = GetAvailableSkins(type).FindAll(data =>
                    userData.HasItem(data, 1u) == false);

                // The price is paid only when an unowned skin is left to grant.
                if (availableSkins.Count > 0)
                {
                    SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>()
                        .AddChestToUser(chest, userData);
                    // Random.Range with ints excludes the upper bound, so a count of 3 gives an
                    // index of 0, 1 or 2.
                    var randomSkin = availableSkins[UnityEngine.Random.Range(0, availableSkins.Count)];
                    userData.AddItemAmount(randomSkin, 1);
                    ActivateSkinByType(randomSkin, type);
                    SingletonBehaviour<GameManager>.instance.GetManager<core.Managers.Integrations.AzurIntegrationManager>()
                        .SkinUnlock(type.ToString(), randomSkin.Ident, chest.Price[0].Ident);
                    return randomSkin;
                }
            }
            return null;
        }

        public void ActivateSkinByType(ResourceStaticData resourceStaticData, SkinType skinType)
        {
            GameUserData userData = SingletonBehaviour<GameManager>.instance
                .GetManager<GameDynamicDataContainer>().God;

            switch (skinType)
            {
                case SkinType.Skin:
                    userData.SkinResourceIdent = resourceStaticData.Ident;
                    break;
                case SkinType.TextSkin:
                    userData.TextSkinResourceIdent = resourceStaticData.Ident;
                    break;
                default:
                    // NONE
                    break;
            }
        }

        /// <summary>
        /// Matches against both active fields whatever the skin's type.
        /// </summary>
        public bool IsActiveSkin(ResourceStaticData resourceStaticData)
        {
            return SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God
                       .SkinResourceStaticData == resourceStaticData ||
                   SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God
                       .TextSkinResourceStaticData == resourceStaticData;
        }

        /// <summary>
        /// Availability, not ownership, decides here: the skin is activated under the first type
        /// whose available list holds it, and left inactive if no list does.
        /// </summary>
        public void ActivateSkin(ResourceStaticData resourceStaticData)
        {
            foreach (SkinType type in Enum.GetValues(typeof(SkinType)))
            {
                if (GetAvailableSkins(type).IndexOf(resourceStaticData) >= 0)
                {
                    ActivateSkinByType(resourceStaticData, type);
                    break;
                }
            }
        }
    }
}

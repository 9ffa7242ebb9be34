/*
 * Registers the project's static data asset and every core manager in a fixed order, then loads
 * the user profile. TStatic is loaded from Resources under "Data/" plus its type name, so a type
 * named GameStaticData needs Resources/Data/GameStaticData. All of this runs within the first step
 * of the coroutine started in Start.
 */
using System.Collections;
using DradeRex.Scripts.ru.alvivex.core.Managers;
using DradeRex.Scripts.ru.alvivex.core.Managers.Rate;
using ru.alvivex.core.Data.Dynamic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers.Ads;
using ru.alvivex.core.Managers.Privacy;
using ru.alvivex.core.Managers.Shop;
using ru.alvivex.core.Managers.Vibro;
using ru.alvivex.core.UI;
using UnityEngine;

namespace ru.alvivex.core.Managers
{
    public class GameManager<TStatic, TDynamic> : GameManager
        where TStatic : StaticDataContainer where TDynamic : DynamicDataContainer
    {
        protected override IEnumerator Instantiate()
        {
            var staticData = Resources.Load<TStatic>("Data/" + typeof(TStatic).Name);
            if (staticData == null)
            {
                Debug.LogError("Static data not found: Data/" + typeof(TStatic).Name);
            }

            // Registered even when missing. A null never matches in GetManager, so lookups of the
            // static data then return null.
            RegisterManager(staticData);
            AddManager<ScenesManager>();
            AddManager<UiManager>();
            AddManager<ChestsManager>();
            AddManager<ShopManager>();
            AddManager<AdsManager>();
            AddManager<AdsDisablerManager>();
            AddManager<PrivacyManager>();
            AddManager<VibroManager>();
            AddManager<LocalizationManager>();
            AddManager<RateUsManager>();
            // Last on purpose: Load's FirstInit needs StaticDataContainer and ChestsManager
            // already registered.
            AddManager<TDynamic>().Load();
            yield break;
        }
    }
}

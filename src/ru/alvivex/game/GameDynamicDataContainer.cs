/*
 * Holds the player's saved data as GameUserData, plus per-session TempDataContainer state. On
 * first launch it sets a localized default name and the registration time. On every Init it fills
 * in skin idents and bot difficulty counts that are still missing, using the static GameParams
 * defaults.
 */
using System.Collections.Generic;
using ru.alvivex.core.Data.Dynamic;
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using DradeRex.Scripts.ru.alvivex.core.Managers;

namespace ru.alvivex.game
{
    public class GameDynamicDataContainer : DynamicDataContainer
    {
        public readonly TempDataContainer Temp = new TempDataContainer();

        public GameUserData God
        {
            // The cast requires the stored user data to be a GameUserData, which CreateUserData
            // supplies.
            get { return (GameUserData) _god; }
        }

        protected override UserData CreateUserData()
        {
            return new GameUserData();
        }

        public override void FirstInit()
        {
            base.FirstInit();
            // GetTranslation falls back to the key text, so the name is set even without a
            // translation.
            God.Name = SingletonBehaviour<GameManager>.instance.GetManager<LocalizationManager>()
                .GetTranslation("DefaultPlayerName");
            God.RegistrationTime = TimeUtils.EpochNow;
        }

        public override void Init()
        {
            base.Init();
            if (God.SkinResourceIdent == null)
            {
                God.SkinResourceIdent =
                    SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                        .BaseSkin.Ident;
            }

            if (God.TextSkinResourceIdent == null)
            {
                God.TextSkinResourceIdent =
                    SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                        .BaseTextSkin.Ident;
            }

            if (God.BotDifficultCount == null || God.BotDifficultCount.Count == 0)
            {
                // Copied into a new list so later per-user changes do not alter the static
                // defaults.
                God.BotDifficultCount = new List<int>(SingletonBehaviour<GameManager>.instance
                    .GetManager<GameStaticDataContainer>().GameParams.BotDifficultCount);
            }
        }
    }
}

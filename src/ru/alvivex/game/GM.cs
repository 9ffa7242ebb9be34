/*
 * Defines the game's manager set. After the base GameManager setup coroutine finishes, it
 * registers the game-specific managers in the listed order, then yields once more so the coroutine
 * ends one frame later.
 */
using System.Collections;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Integrations;
using ru.alvivex.core.Sound;
using ru.alvivex.game;
using ru.alvivex.game.Data;

namespace ru.alvivex.game
{
    public class GM : GameManager<GameStaticDataContainer, GameDynamicDataContainer>
    {
        protected override IEnumerator Instantiate()
        {
            // Waits for the base setup coroutine to finish before any game manager is added.
            yield return base.Instantiate();
            AddManager<SoundManager>();
            AddManager<SampleSceneCameraManager>();
            AddManager<DefaultNamespace.SampleSceneManager>();
            AddManager<ExtendedAzurIntegrationManager>();
            AddManager<SkinManager>();
            AddManager<FreeMoneyManager>();
            AddManager<RewardedManager>();
            AddManager<ResultManager>();
            AddManager<ChinaPrivacyManager>();
            AddManager<RemoteConfigManager>();
		yield return null;
        }
    }
}

/*
 * Settings dialog with three controls: a sound toggle, an in-app purchase restore button and a
 * privacy policy link. Sound state lives in SoundManager; the window only flips it and redraws the
 * EnabledIcon and DisabledIcon children of SoundButton from it. The restore and privacy actions
 * are handed straight to ShopManager and PrivacyManager.
 */
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Privacy;
using ru.alvivex.core.Managers.Shop;
using ru.alvivex.core.Sound;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
    public class SettingsWindow : BaseWindow
    {
        public static UnityEngine.GameObject GetPrefab()
        {
            return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/SettingsWindow");
        }

        protected override void Init()
        {
            // UI
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "SoundButton").gameObject.GetComponent<Button>().onClick.AddListener(OnSoundButtonClick);
            // The icons are drawn once at open so they match the stored mute state before any
            // click.
            CheckSoundIcons();

            // The restore button is hidden when ShopManager reports restore as unsupported. Its
            // listener is still added, but an inactive button receives no clicks.
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "IAPRestoreButton").gameObject.SetActive(GameManager.instance.GetManager<ShopManager>().IsRestoreSupported());
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "IAPRestoreButton").GetComponent<Button>().onClick.AddListener(OnIAPRestoreButtonClick);

            GameObjectUtils.FindDescendentTransform(gameObject.transform, "PrivacyPolicyButton").gameObject.GetComponent<Button>().onClick.AddListener(OnPrivacyPolicyButtonClick);
        }
        
        protected override void Destroy()
        {

        }
        
        /// <summary>
        /// Exactly one of the two icons is active: muted shows DisabledIcon, unmuted shows
        /// EnabledIcon.
        /// </summary>
        private void CheckSoundIcons()
        {
            var soundBtn = GameObjectUtils.FindDescendentTransform(gameObject.transform, "SoundButton");
		    if (GameManager.instance.GetManager<SoundManager>().GetSoundMuted())
		    {
			    GameObjectUtils.FindDescendentTransform(soundBtn, "EnabledIcon").gameObject.SetActive(false);
			    GameObjectUtils.FindDescendentTransform(soundBtn, "DisabledIcon").gameObject.SetActive(true);
		    }
		    else
		    {
			    GameObjectUtils.FindDescendentTransform(soundBtn, "EnabledIcon").gameObject.SetActive(true);
			    GameObjectUtils.FindDescendentTransform(soundBtn, "DisabledIcon").gameObject.SetActive(false);
		    }
        }
        
        private void OnSoundButtonClick()
        {
            var soundMuted = GameManager.instance.GetManager<SoundManager>().GetSoundMuted();
            GameManager.instance.GetManager<SoundManager>().SetSoundMuted(!soundMuted);
            // The redraw must follow SetSoundMuted, because CheckSoundIcons reads the state back
            // from SoundManager rather than using the local value.
            CheckSoundIcons();
        }
        
        private void OnIAPRestoreButtonClick()
        {
            GameManager.instance.GetManager<ShopManager>().Restore();
        }
        
        private void OnPrivacyPolicyButtonClick()
        {
            GameManager.instance.GetManager<PrivacyManager>().OpenPrivacyPolicy();
        }
    }
}

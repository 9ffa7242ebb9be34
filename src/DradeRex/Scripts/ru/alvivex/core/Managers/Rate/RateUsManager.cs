using ru.alvivex.core.Managers;
using UnityEngine;

#pragma warning disable 0649
namespace DradeRex.Scripts.ru.alvivex.core.Managers.Rate
{
    public class RateUsManager : MonoBehaviour, IBaseManager
    {
        private const string AndroidUrl = "market://details?id={0}";
        private const string AndroidUrlEditor = "http://play.google.com/store/apps/details?id={0}";
        private const string HuaweiUrl = "appmarket://details?id={0}";
        private const string IosUrl = "itms-apps://itunes.apple.com/app/id{0}";

        public void Show()
        {
            string url;
#if UNITY_ANDROID
            url = Application.identifier;
            if (url.Contains(".huawei") || url.Contains(".HUAWEI"))
            {
                Application.OpenURL(HuaweiUrl.Replace("{0}", url));
            }
            else
            {
                Application.OpenURL(AndroidUrl.Replace("{0}", url));
            }
#elif UNITY_IOS
			url = WLSDKManager.Instance.GetConfigBundle().AppIosId;
            Application.OpenURL(IosUrl.Replace("{0}", url));
#else
		url = Application.identifier;
		Application.OpenURL(AndroidUrlEditor.Replace("{0}", url));
#endif
        }
    }
}

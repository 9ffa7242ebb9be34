/*
 * Bridges Unity and the Android ad SDK. A singleton set in Awake holds an AndroidJavaClass for the
 * Java proxy and forwards banner, interstitial, reward and full-screen requests to its static
 * methods. The Java side reports back by sending a JSON string to AndroidCallUnity, which parses
 * it into a Message and runs the stored reward callback on a reward event. Interstitials share a
 * 75-second cooldown that Update advances every frame, and on Android the Escape key calls the
 * Java exit function. Instance stays null until Awake has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class WLSDKManager : MonoBehaviour
{
    private static WLSDKManager _instance;

    public static WLSDKManager Instance
    {
        get { return _instance; }
    }

    public class Message
    {
        public string function;
        public string message;
        public string position;
        public int callbackObj;
    } 

    private WLSDKManager()
    {
    }
 

    public AndroidJavaClass androidClass;
 

    private void Awake()
    {
        // Every Awake overwrites _instance, so a second copy loaded later replaces the first as
        // Instance.
        _instance = this;
        androidClass = new AndroidJavaClass(Constants.JAVA_CLASS);
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Seconds since the last interstitial. Starting at 75 means no cooldown is pending at launch.
    /// </summary>
    float current = 75;
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameQuit();
            }
        }

        ShowInterstitialCdFunction();

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    private static Action RewardAction;


    public int AdRewardType = 0;
    /// <summary>
    /// 广告回调
    /// </summary>
    /// <param name="msg"></param>
    Message message;
    public void AndroidCallUnity(string msg)
    {
        // msg is the JSON text sent from Java, and its keys fill the Message fields of the same
        // name.
        message = JsonMapper.ToObject<Message>(msg);
        
        var function = message.function;
        switch (function)
        {
            //失败  
            case Constants.JAVA_CALLBAK_FUNCTION_ON_AD_FAILED:
                break;
            //奖励
            case Constants.JAVA_CALLBAK_FUNCTION_ON_AD_REWARD:
                // Runs the callback saved by the most recent ShowReward call.
                RewardAction.Invoke();
                break;
            //成功
            case Constants.JAVA_CALLBAK_FUNCTION_ON_AD_SUCCESS:
                break;
        }
    }

    #region Function

    public void ShowBanner(string position)
    {
        if (androidClass != null)
        {
            androidClass.CallStatic(Constants.JAVA_FUNCTION_SHOW_BANNER, position);
        }
    }


    public void ShowInterstitial(string position)
    {

        // Example: an interstitial shown at t=0 sets current to 0, and later requests are ignored
        // until Update has added up 75 seconds, when ShowInterstitialCdFunction clears the flag.
        if (ShowInterstitialCd == false && androidClass != null)
        {
            current = 0;
            ShowInterstitialCd = true;

            Debug.Log("插屏");
            androidClass.CallStatic(Constants.JAVA_FUNCTION_SHOW_INTERSTITIAL, position);
        }

    }

    private bool ShowInterstitialCd = false;

    void ShowInterstitialCdFunction()
    {
        // Clamping at 75 stops the counter from growing once the cooldown is over.
        if (current >= 75.0f)
        {
            current = 75.0f;
            ShowInterstitialCd = false;
        }
        else
        {
            
            current += Time.deltaTime;
        }
    }


    public void ShowReward(string position, Action AdRewardEvent)
    {
        // Both branches store AdRewardEvent before the ad is requested, replacing any earlier
        // callback, so only the latest request is rewarded when onReward arrives.
        if (RewardAction != null)
        {
            RewardAction = null;
            RewardAction = AdRewardEvent;
        }
        else
        {
            RewardAction = AdRewardEvent;
        }



        if (androidClass != null)
        {
            androidClass.CallStatic(Constants.JAVA_FUNCTION_SHOW_REWARD, position);
        }
        else
        {
            // Without the Java class, the player sees a toast instead of an ad.
            GameTools.AndroidToast("暂无广告！");
        }
    }

    public void ShowFullReward(string position)
    {
        if (androidClass != null)
        {
            androidClass.CallStatic(Constants.JAVA_FUNCTION_SHOW_FULLREWARD, position);
        }
    }


    /// <summary>
    /// 退出
    /// </summary>
    public void GameQuit()
    {
        if (androidClass == null) return;
        androidClass.CallStatic(Constants.JAVA_FUNCTION_EXIT_GAME);
    }


    #endregion

    private void AddDiamond()
    {
        GameTools.AndroidToast("获得500钻石！");
    }

    void OnDestroy()
    {

    }
}

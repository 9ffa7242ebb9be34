/// <summary>
/// Shared string and integer constants for the ad and analytics code. The AD_POSTION strings hold
/// ad position IDs, and TD_APPID and TD_CHANNEL identify the analytics app. WLSDKManager hands
/// JAVA_CLASS to AndroidJavaClass and passes the JAVA_FUNCTION names to CallStatic as static Java
/// method names, so each one must match a method on that Java class. AndroidCallUnity compares the
/// function field of each incoming message against the three JAVA_CALLBAK names. The CALLBACK_OBJ
/// codes number the callback sources from 0 for banner through 5 for game center.
/// </summary>
public class Constants
{
    //所有的广告ID从此处获取
    public const string TD_APPID = "YOUR_TALKINGDATA_APP_ID";
    public const string TD_CHANNEL = "DemoChannel";
    
    public const string BANNER_AD_POSTION = "YOUR_BANNER_AD_POSITION_ID";
    
    //声音开关
    
    public const string INTERSTITIAL_AD_POSTION_SOUND = "YOUR_INTERSTITIAL_SOUND_AD_POSITION_ID";

    public const string INTERTSTIAL_AD_POSTION_HOME = "YOUR_INTERSTITIAL_HOME_AD_POSITION_ID";


    public const string INTERTSTITAL_AD_POSTION_AGIAN = "YOUR_INTERSTITIAL_AGAIN_AD_POSITION_ID";

    public const string FULL_AD_POSTION_PAUSE = "YOUR_FULL_PAUSE_AD_POSITION_ID";
    
    public const string FULLVIDEOL_AD_POSTION_FAILED = "YOUR_FULLVIDEO_FAILED_AD_POSITION_ID";
    public const string FULLVIDEO_AD_POSTION_SUCCESS = "YOUR_FULLVIDEO_SUCCESS_AD_POSITION_ID";
    
    public const string REWARDS_AD_POSTION_NEXTLEVEL = "YOUR_REWARDS_NEXTLEVEL_AD_POSITION_ID";
    
    public const string JAVA_CLASS = "com.iwolong.ads.unity.PolyProxy";
    public const string JAVA_CALLBAK_FUNCTION_ON_AD_FAILED = "onAdFailed";
    public const string JAVA_CALLBAK_FUNCTION_ON_AD_SUCCESS = "onAdSuccess";
    public const string JAVA_CALLBAK_FUNCTION_ON_AD_REWARD = "onReward";

    public const string JAVA_FUNCTION_INIT_SDK = "initSDK";
    public const string JAVA_FUNCTION_GAME_OBJECT = "";
    public const string JAVA_FUNCTION_ON_JAVA_CALL_BACK = "OnJavaCallback";
    public const string JAVA_FUNCTION_SHOW_BANNER = "showBannerAd";
    public const string JAVA_FUNCTION_SHOW_INTERSTITIAL = "showInterstitialAd";
    public const string JAVA_FUNCTION_SHOW_REWARD = "showRewardAd";
    public const string JAVA_FUNCTION_SHOW_FULLREWARD = "fullRewardAd";

    public const string JAVA_FUNCTION_LOGIN = "login";
    public const string JAVA_FUNCTION_EXIT_GAME = "exitGame";


    public const int CALLBACK_OBJ_BANNER = 0;//横幅广告类型回调
    public const int CALLBACK_OBJ_INTERSTITIAL = 1;//插屏广告类型回调
    public const int CALLBACK_OBJ_REWARD = 2;//激励广告类型回调
    public const int CALLBACK_OBJ_SPLASH = 3;//开屏广告类型回调
    public const int CALLBACK_OBJ_PERMISSION = 4;//权限回调
    public const int CALLBACK_OBJ_GAMECENTER = 5;//游戏中心回调
}

/*
 * Starts TalkingData analytics with an ID and channel read from a Java helper class, which is
 * given the current Unity activity. It then binds an analytics account to the device ID and
 * initializes Bugly crash reporting in debug mode. OnDestroy ends the analytics session.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TDandBuglys : MonoBehaviour {
    private TDGAAccount account;
    const string BuglyAppIDForAndroid = "YOUR_BUGLY_APP_ID";
    // Start is called before the first frame update
    void Start() {

        // These Java lookups need the Android player's current activity, so Start only works on an
        // Android device.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaClass wl = new AndroidJavaClass ("com.iwolong.ads.utils.WLTools");
        
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        var tdid = wl.CallStatic<string>("getTdid",activity);
        
        var tdchannel = wl.CallStatic<string>("getTdChannel",activity);
        //TalkingData 
        TalkingDataGA.OnStart(tdid,tdchannel);
        account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        
        BuglyAgent.PrintLog(LogSeverity.LogInfo,"火柴人绳索救援");
        
        //BuglySDK
        InitBuglySDK();
    }

    void OnDestroy() {
        // Closes the session opened by OnStart in Start.
        TalkingDataGA.OnEnd();
        
        Debug.Log("onDestroy");
    }
    
    private void InitBuglySDK() {
        BuglyAgent.ConfigDebugMode (true);
        BuglyAgent.InitWithAppId (BuglyAppIDForAndroid);
        BuglyAgent.EnableExceptionHandler ();

        //Log the initial message.
        BuglyAgent.PrintLog (LogSeverity.LogInfo, "Init the bugly sdk");
    }
}

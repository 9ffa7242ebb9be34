/*
 * Requests the banner ad at position "1" when it starts, and counts frame time up to 15 seconds
 * before resetting.
 */
using UnityEngine;

public class CallBanner : MonoBehaviour
{
    float time = 15f;
    float current;
    
    
    // Update is called once per frame
    void Update()
    {
        if (current >= time)
        {
            current = 0;
            return;
        }
       current += Time.deltaTime;
    }

    void Start()
    {
        WLSDKManager.Instance.ShowBanner("1");

    }
}

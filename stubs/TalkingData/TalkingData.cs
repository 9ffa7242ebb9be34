// Stands in for the TalkingData analytics SDK: prints what it is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Console.WriteLine($"[TalkingData] start {appId} {channelId}");
    }

    public static void OnEnd()
    {
        Console.WriteLine("[TalkingData] end");
    }

    /// <summary>
    /// Returns a fixed id, unlike the SDK, which gives the device's own id.
    /// </summary>
    public static string GetDeviceId() => "standin-td-device";

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        var values = parameters
            .Select(p => p.Key + ": " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        Console.WriteLine($"[TalkingData] event {actionId} {{{string.Join(", ", values)}}}");
    }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        Console.WriteLine("[TalkingData] account " + accountId);
        return new TDGAAccount();
    }
}

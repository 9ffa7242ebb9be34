// Stands in for the Bugly crash-report SDK: prints what it is given.
using System;

public enum LogSeverity { LogInfo }

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
        Console.WriteLine("[Bugly] debug mode " + (enable ? "on" : "off"));
    }

    public static void InitWithAppId(string appId)
    {
        Console.WriteLine("[Bugly] init " + appId);
    }

    /// <summary>
    /// Installs nothing here; the real agent starts catching uncaught exceptions for its crash
    /// reports.
    /// </summary>
    public static void EnableExceptionHandler()
    {
        Console.WriteLine("[Bugly] exception handler on");
    }

    public static void PrintLog(LogSeverity level, string format, params object[] args)
    {
        Console.WriteLine($"[Bugly] {level} " + (args.Length > 0 ? string.Format(format, args) : format));
    }
}

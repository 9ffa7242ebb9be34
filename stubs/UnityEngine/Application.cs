// Part of the Unity engine stand-in: Application, Debug and the script attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android
    }

    public static class Application
    {
        /// <summary>
        /// Always reports Android, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string identifier => Env("UNITY_APP_IDENTIFIER") ?? "com.example.tilefall";

        public static string persistentDataPath => Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "tilefall");

        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        public static void Quit()
        {
            StandIn.Quit = true;
            Console.WriteLine("[Application] Quit");
        }

        private static string Env(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : null;
    }

    // Each message is one line on Console.Out.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Line(message));

        public static void LogWarning(object message) => Console.WriteLine(Line(message));

        public static void LogError(object message) => Console.WriteLine(Line(message));

        /// <summary>
        /// Prints only the type, the message and the first stack line, where Unity logs the full
        /// stack trace.
        /// </summary>
        public static void LogException(Exception exception) =>
            Console.WriteLine(Line(exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim()));

        private static string Line(object message) => (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' ').TrimEnd();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class Header : Attribute
    {
        public Header(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage (Unity engine): the running player's
// version (from the entry assembly), bundle identifier, desktop platform and language.
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public static class Application
    {
        private static Assembly Entry => Assembly.GetEntryAssembly();

        public static string version
        {
            get
            {
                Version v = Entry?.GetName().Version;
                if (v == null) return "1.0";
                string s = v.Major + "." + v.Minor;
                if (v.Build > 0 || v.Revision > 0) s += "." + v.Build;
                if (v.Revision > 0) s += "." + v.Revision;
                return s;
            }
        }

        // Unity's default bundle identifier is "com.DefaultCompany.<product name>".
        public static string identifier => "com.DefaultCompany." + (Entry?.GetName().Name ?? "Program");

        /// <summary>
        /// Never reports IPhonePlayer, so checks for iOS are always false here.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Always English, whereas Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }
}

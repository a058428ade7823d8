// Stand-in for smaller Unity types (UnityEngine): ColorUtility, iOS DeviceGeneration, the Android JNI wrappers (which
// fail off Android, as in the Editor), and one type in each of UnityEngine.Profiling, .Assertions, .Video, .AI and
// .TextCore, namespaces the scripts import.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Formats and parses HTML colour strings and imitates a few small Unity types, most of them
    /// with empty or fixed bodies. TryParseHtmlString swaps a known colour name for its hex form
    /// and widens three or four digits by doubling each one, so "#F80" becomes "FF8800". It then
    /// gives alpha FF when only six digits were given.
    /// </summary>
    public static class ColorUtility
    {
        static readonly Dictionary<string, string> s_Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" }, { "lightblue", "#ADD8E6" },
            { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" }, { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" },
            { "silver", "#C0C0C0" }, { "grey", "#808080" }, { "gray", "#808080" }, { "black", "#000000" }, { "orange", "#FFA500" },
            { "brown", "#A52A2A" }, { "maroon", "#800000" }, { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" },
            { "teal", "#008080" }, { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" }
        };

        /// <summary>"#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string named;
            if (s_Names.TryGetValue(htmlString, out named)) htmlString = named;
            if (htmlString[0] != '#') return false;
            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var wide = "";
                foreach (var c in hex) wide += new string(c, 2);
                hex = wide;
            }
            uint v;
            if (hex.Length != 6 && hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            if (hex.Length == 6) v = v << 8 | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return ToHtmlStringRGB(color) + c.a.ToString("X2");
        }
    }

    /// <summary>
    /// Unity keeps this in UnityEngine.iOS; the scripts name it with only "using UnityEngine;" in scope
    /// (src/Client/Platform.cs), so the stand-in declares it here.
    /// </summary>
    public enum DeviceGeneration
    {
        Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPodTouch1Gen = 4, iPodTouch2Gen = 5, iPodTouch3Gen = 6, iPad1Gen = 7,
        iPhone4 = 8, iPodTouch4Gen = 9, iPad2Gen = 10, iPhone4S = 11, iPad3Gen = 12, iPhone5 = 13, iPodTouch5Gen = 14,
        iPadMini1Gen = 15, iPad4Gen = 16, iPhone5C = 17, iPhone5S = 18, iPadAir1 = 19, iPadMini2Gen = 20, iPhone6 = 21,
        iPhone6Plus = 22, iPadMini3Gen = 23, iPadAir2 = 24, iPhone6S = 25, iPhone6SPlus = 26, iPadPro1Gen = 27, iPadMini4Gen = 28,
        iPhoneSE1Gen = 29, iPadPro10Inch1Gen = 30, iPhone7 = 31, iPhone7Plus = 32, iPodTouch6Gen = 33, iPad5Gen = 34,
        iPadPro2Gen = 35, iPadPro10Inch2Gen = 36, iPhone8 = 37, iPhone8Plus = 38, iPhoneX = 39,
        iPhoneUnknown = 10001, iPadUnknown = 10002, iPodTouchUnknown = 10003
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }

        internal AndroidJavaObject() { }

        internal static Exception NotAndroid() { return new UnityException("JNI: AndroidJavaObject is only available on Android."); }

        public void Call(string methodName, params object[] args) { throw NotAndroid(); }
        public T Call<T>(string methodName, params object[] args) { throw NotAndroid(); }
        public void CallStatic(string methodName, params object[] args) { throw NotAndroid(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NotAndroid(); }
        /// <summary>
        /// Dispose releases nothing here, whereas Unity's AndroidJavaObject frees its reference to
        /// the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NotAndroid(); }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        /// <summary>
        /// BeginSample and EndSample record nothing here, unlike Unity, whose profiler records a
        /// named sample when profiling is on.
        /// </summary>
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>As in a development build: a failed assertion throws AssertionException when raiseExceptions is set, else logs it.</summary>
    public static class Assert
    {
        public static bool raiseExceptions = false;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogError(new AssertionException(message, userMessage).Message);
        }

        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) Fail("Value was False", message);
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition) Fail("Value was True", message);
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || value is Object && !(Object)value) Fail("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying here and decodes nothing, whereas Unity's VideoPlayer plays the
        /// video at url.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
        public string familyName { get; set; }
        public float pointSize { get; set; }
        public float lineHeight { get; set; }
    }
}

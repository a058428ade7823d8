using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the windows: showing objects, button and name texts, time and colour
/// formats, and the platform folder name used for bundles.
/// </summary>
public static class ToolsFunctions
{
    private static long s_GuidUI64 = 0;

    /// <summary>
    /// Only touches the object when its state changes; a null object is ignored.
    /// </summary>
    public static void SetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Writes the text into the first Text under the button.
    /// </summary>
    public static void SetBtnText(GameObject btn, string text)
    {
        if (btn == null)
        {
            return;
        }
        Text label = btn.GetComponentInChildren<Text>(true);
        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// A name longer than maxLen characters is cut to maxLen and ends with "...".
    /// </summary>
    public static void SetUserName(string name, Text text, int maxLen)
    {
        if (text == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            text.text = string.Empty;
        }
        else if (name.Length > maxLen)
        {
            text.text = StringUtils.LinkText(name.Substring(0, maxLen), "...");
        }
        else
        {
            text.text = name;
        }
    }

    /// <summary>
    /// Seconds as "mm:ss", or "hh:mm:ss" when showHour is set or the time reaches an hour.
    /// </summary>
    public static string SecondToHour(int seconds, bool showHour = false)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int hour = seconds / 3600;
        int minute = seconds % 3600 / 60;
        int second = seconds % 60;
        if (showHour || hour > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
        }
        return string.Format("{0:D2}:{1:D2}", minute, second);
    }

    /// <summary>
    /// 中国大陆手机号：11位，以1开头
    /// </summary>
    public static bool IsPhoneNumberValid(string phoneNumber)
    {
        if (string.IsNullOrEmpty(phoneNumber))
        {
            return false;
        }
        return Regex.IsMatch(phoneNumber, @"^1[3-9]\d{9}$");
    }

    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA", with or without the '#'. Anything else gives white.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        if (string.IsNullOrEmpty(hex))
        {
            return Color.white;
        }
        hex = hex.Trim().TrimStart('#');
        uint value;
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
        {
            return Color.white;
        }
        if (hex.Length == 6)
        {
            value = (value << 8) | 0xFF;
        }
        return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
    }

    /// <summary>
    /// Cuts the text to at most limit characters; a limit of 0 or less means no limit, as with
    /// InputField.characterLimit.
    /// </summary>
    public static string CheckStringLength(string text, int limit)
    {
        if (string.IsNullOrEmpty(text) || limit <= 0 || text.Length <= limit)
        {
            return text;
        }
        return text.Substring(0, limit);
    }

    public static void SetLayer(GameObject go, int layer, bool recursive)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        if (recursive)
        {
            foreach (Transform child in go.transform)
            {
                SetLayer(child.gameObject, layer, true);
            }
        }
    }

    public static float GetTimeScale()
    {
        return Time.timeScale;
    }

    /// <summary>
    /// Back to normal speed after a speed-up or a pause.
    /// </summary>
    public static void ResetTimeScale()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// The folder under StreamingAssets that holds this platform's bundles and asset map.
    /// </summary>
    public static string GetPlatformDefines()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            default:
                return "Windows";
        }
    }

    /// <summary>
    /// A number unique for this run, counting up from 1.
    /// </summary>
    public static ulong GetGuidUI64()
    {
        return (ulong)System.Threading.Interlocked.Increment(ref s_GuidUI64);
    }
}

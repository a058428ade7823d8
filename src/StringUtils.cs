/// <summary>
/// String helpers for building UI texts and for reading numbers out of config attributes. The
/// conversions never throw: a missing or malformed value gives 0, 0f or false.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// Joins the parts in order; a null part adds nothing.
    /// </summary>
    public static string LinkText(params string[] texts)
    {
        return string.Concat(texts);
    }

    public static string AddText(string text1, string text2)
    {
        return LinkText(text1, text2);
    }

    /// <summary>
    /// 数量文本，如 "x5"
    /// </summary>
    public static string GetJointAndXText(int count)
    {
        return LinkText("x", count.ToString());
    }

    /// <summary>
    /// 百分比文本，如 "90%"
    /// </summary>
    public static string GetPerText(string value)
    {
        return LinkText(value, "%");
    }

    /// <summary>
    /// 分数文本，如 "3/9"
    /// </summary>
    public static string GetDivideText(int value, int total)
    {
        return GetDivideText(value.ToString(), total.ToString());
    }

    public static string GetDivideText(string value, string total)
    {
        return LinkText(value, "/", total);
    }

    /// <summary>
    /// string.Format over the values. A text whose placeholders do not fit the values is returned
    /// unformatted.
    /// </summary>
    public static string FormatString(string format, object[] values)
    {
        if (string.IsNullOrEmpty(format) || values == null)
        {
            return format;
        }
        try
        {
            return string.Format(format, values);
        }
        catch (System.FormatException)
        {
            return format;
        }
    }

    /// <summary>
    /// Turns a written "\n" in a config text into a line break.
    /// </summary>
    public static string TransformString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return text.Replace("\\n", "\n");
    }

    public static int StringToInt(string value)
    {
        int result = 0;
        if (!string.IsNullOrEmpty(value))
        {
            int.TryParse(value.Trim(), out result);
        }
        return result;
    }

    public static float StringToFloat(string value)
    {
        float result = 0f;
        if (!string.IsNullOrEmpty(value))
        {
            float.TryParse(value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        }
        return result;
    }

    /// <summary>
    /// "1" and "true" (any case) are true; everything else is false.
    /// </summary>
    public static bool StringToBool(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        value = value.Trim();
        return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
    }
}

/*
 * Static helpers that build a query URL from a flat parameter array and return the StreamingAssets
 * and archive paths.
 */
using System.Text;
using UnityEngine;

public class CommonUtil 
{
    public static string CreateURL(string[] paramList,bool isCombinParams)
    {
        int nLength = paramList == null ? 0 : paramList.Length;
        // Valid input is a base followed by name/value pairs, so the length must be odd. For
        // example, {base,a,1,b,2} with isCombinParams true yields base?a=1&b=2, while false yields
        // base&a=1&b=2, which extends an existing query.
        if (nLength == 0 || nLength % 2 == 0)
        {
            return null;
        }
        if (nLength == 1)
        {
            return paramList[0];
        }

        StringBuilder sbUrl = new StringBuilder();
        sbUrl.Append(paramList[0]);
        if (isCombinParams)
        {
            sbUrl.Append("?");
        }
        else
        {
            sbUrl.Append("&");
        }

        for (int i=1;i< nLength; i=i + 2)
        {
            sbUrl.AppendFormat("{0}={1}",paramList[i],paramList[i+1]);
            if (i != nLength-2)
            {
                sbUrl.Append("&");
            }
        }
        Debug.LogWarning("url: " + sbUrl.ToString());
        return sbUrl.ToString();
    }

    public static string GetStreamingAssetsPath()
    {
        return Application.dataPath + System.IO.Path.DirectorySeparatorChar + "StreamingAssets" + System.IO.Path.DirectorySeparatorChar;
    }

    public static string GetPersistentPath()
    {
        return System.IO.Path.Combine(PathUtils.ArchivePath);
    }
}

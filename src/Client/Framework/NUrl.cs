/*
 * Static URL helpers shared by the HTTP classes. ToURL and ComboURL build their results in one
 * StringBuilder, clearing and refilling it on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace Client.Framework
{
    public class NUrl
    {
        public static bool useHttps = false;
        public static bool logMessage = true;

        /// <summary>
        /// One builder serves every caller. Each helper clears it first and returns its content as
        /// a new string, so URL reflects only the last address built.
        /// </summary>
        protected static StringBuilder url = new StringBuilder();
   
        protected static string URL { get { return url.ToString(); } }

        protected static string ToURL(string api, string root)
        {
            url.Remove(0, url.Length);
            // A relative api is appended to root with no separator added, so root must end with a
            // slash if one is needed.
            if (!IsNetUri(api))
            {
                url.Append(root);
            }
            url.Append(api);
            return url.ToString();
        }

        public static bool IsNetUri(string uri)
        {
            // Any string starting with http matches, and that includes https.
            return uri.StartsWith(Uri.UriSchemeHttp) || uri.StartsWith(Uri.UriSchemeHttps);
        }

        protected static string ComboURL(string _url, string data)
        {
            url.Remove(0, url.Length);
            url.Append(_url);
            url.Append("?");
            url.Append(data);
            return url.ToString();
        }

        protected static string ComboURL(string _url, byte[] data)
        {
            // The bytes are decoded with Encoding.Default before being joined after the question
            // mark.
            return ComboURL(_url, Encoding.Default.GetString(data));
        }
    }
}

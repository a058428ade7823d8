/*
 * Holds session and signature fields for messages, plus two helpers that compute MD5 digests. One
 * hashes a string joined with a key and returns lowercase hex. The other hashes a packet's status,
 * sub-status and data and returns the raw digest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace Client.Framework
{
    public class NMessage : MJson
    {
        protected static string session = "00000000000000000000";
        /// <summary>
        /// Only code in this class hierarchy can assign the protected static field behind this
        /// property.
        /// </summary>
        public static string Session
        {
            get
            {
                return NMessage.session;
            }
        }

        protected string signature32Bit = "12345678901234567890123456789012";
        protected string signature16Byte = "1234567890123456";

        protected const string kPrivateKey = "0000";
        public static string Encrypto(string text, string textKey)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] data = UConvert.GetBytes(text + textKey);
            byte[] retVal = md5.ComputeHash(data);
            // The key is appended before hashing. Removing BitConverter's dashes turns the 16
            // digest bytes into 32 lowercase hex characters.
            return System.BitConverter.ToString(retVal).Replace("-", string.Empty).ToLower();
        }

        public static byte[] Encrypto(byte status, short subStatus, List<byte> data, string dataKey)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();

            // The buffer holds status, then subStatus as UConvert encodes it, then data. It is
            // written as lowercase hex with the key appended, and the bytes of that string are
            // hashed.
            List<byte> pSendData = new List<byte>();
            pSendData.Add(status);
            pSendData.AddRange(UConvert.GetBytes(subStatus));
            pSendData.AddRange(data);
            string pSendString = System.BitConverter.ToString(pSendData.ToArray()).Replace("-", string.Empty).ToLower() + dataKey;
            return md5.ComputeHash(UConvert.GetBytes(pSendString));
        }
    }

}

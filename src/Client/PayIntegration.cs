/*
 * Payment entry singleton: Start sends every purchase to the H5 path with its buy data and result
 * callback. ApplePayType names the two pay-channel strings.
 */
using UnityEngine;
using Client;
using Client.Framework;
using Client.UI;
using System;

namespace Client
{
    public class PayIntegration : TSingleton<PayIntegration>
    {
        public class ApplePayType
        {
            public const string IAP = "apple";
            public const string H5 = "H5";
        }
        /// <summary>
        /// Private, so the instance comes only through TSingleton.
        /// </summary>
        private PayIntegration() { }

        public void Init()
        {
            
        }

        public void Start(UserBuyData buyData, Action<PayStatus> payResult)
        {
            StartH5Pay(buyData, payResult);
        }

        //H5支付
        public void StartH5Pay(UserBuyData buyData, Action<PayStatus> payResult)
        {
        }

        //苹果支付
        private void StartIAP(UserBuyData buyData, Action<PayStatus> payResult)
        {
        }

    }
}

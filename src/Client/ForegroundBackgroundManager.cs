/*
 * Records when the app went to the background and, on return after more than five hours away,
 * requests a fresh game login.
 */
using Client;
using Client.Framework;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Client
{
    public class ForegroundBackgroundManager : SingletonMono<ForegroundBackgroundManager>
    {
        /// <summary>
        /// 5 * 3600 = 18000 seconds.
        /// </summary>
        const float TIMECOUNT = 5.0f * 3600;
        DateTime currdt;
        public void PauseToForeground()
        {
            // default(DateTime) means no pause was recorded yet. A 5.5-hour pause is 19800 s,
            // which is above 18000, so the game logs in again.
            if (currdt != default(DateTime) && (DateTime.Now - currdt).TotalSeconds > TIMECOUNT)
			{
				CommonNetRequest.Singleton.REQLoginGame();
			}
		}
        public void ForegroundToPause()
        {
            currdt = DateTime.Now;
        }
    }
}

/*
 * Exposes Unity's reachability state as properties and pings the master server in a coroutine that
 * reports through a callback. It also sets a target frame rate with VSync turned off.
 */
namespace com.quavalia.fenmero
{
    using System;
    using System.Collections;
    using UnityEngine;

    public sealed class NetworkUtility
    {
        public static bool HasNetworkConnection
        {
            get
            {
                // True for Wi-Fi, cable or mobile data; this reflects the available route, not
                // whether any server answers.
                return (Application.internetReachability != NetworkReachability.NotReachable);
            }
        }

        public static bool IsWiFiOrCableNetwork
        {
            get
            {
                return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            }
        }

        public static bool IsCarrierDataNetwork
        {
            get
            {
                return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
            }
        }

        /// <summary>
        /// Must be run as a coroutine. It polls every 0.1 s until the ping completes or timeout
        /// seconds of scaled game time pass. It then calls back true only if the ping finished, and
        /// releases the ping either way.
        /// </summary>
        public static IEnumerator CheckConnectionToMasterServer(Action<bool> callback, float timeout = 15f)
        {
            Ping ping = new Ping(AppConfig.MASTER_SERVER_IP);
            float startTime = Time.time;
            while (!ping.isDone && Time.time < (startTime + timeout))
            {
                DebugLog.Log("CheckConnectionToMasterServer  = " + ping.isDone + "  " + ping.time + "  " + Time.time);
                yield return new WaitForSeconds(0.1f);
            }
            DebugLog.Log("pingMasterServer  = " + ping.isDone + " time = " + Time.time + " endtime  " + (startTime + timeout));
            if (ping.isDone)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
            ping.DestroyPing();
            ping = null;
        }
    }

    public sealed class QualitySettingUtility
    {
        public static void SetFPS(int frameRate = 30)
        {
            // targetFrameRate is only honoured while vSyncCount is 0.
            QualitySettings.vSyncCount = 0;		// VSync must be disabled
            Application.targetFrameRate = frameRate;
        }
    } 
}

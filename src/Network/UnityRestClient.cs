using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Config;

using LitJson;

namespace Network {
    /// <summary>
    /// Client for the gamelogic REST API.
    /// Initiated by the WaterConfig
    /// </summary>
    public class UnityRestClient : MonoBehaviour {

        private int retries = 1;
        /// <summary>
        /// True while a fetch coroutine runs. Retry waits on it so two fetches never overlap.
        /// </summary>
        private bool retreiveInfo;
        public bool hasInternet { get; set;}

        public event RemoteDataChangedEventHandler onRemoteDataChanged;

        /// <summary>
        /// Creates a UnityRestClient object
        /// </summary>
        /// <returns>The client.</returns>
        public static UnityRestClient createGameObject() {
            GameObject go = new GameObject("UnityRestClient");
            UnityRestClient client = go.AddComponent<UnityRestClient>();
            return client;
        }

        private void Awake() {
            // Keeps the client and its retry coroutines alive across scene loads.
            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        public void initConfig() {
            StartCoroutine(startGetConfig());
        }

        private IEnumerator startGetConfig() {
            this.retreiveInfo = true;
            // Unity runs the nested enumerator to completion first, so the flag clears only after
            // the request and any change event.
            yield return getFromRemote();
            this.retreiveInfo = false;
        }

        IEnumerator getFromRemote () {
            string url = string.Format("https://config-server.example/api/v1/getConfig");

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("pkg_name", Global.PKG_NAME);
            parameters.Add("ver_code", Global.VER_CODE.ToString());
            parameters.Add("ver_name", Global.VER_NAME);
            parameters.Add("os", "android");

            UnityWebRequest www = UnityWebRequest.Post(url, parameters);

            // In seconds. A timeout shows up as a network error and is retried.
            www.timeout = 10;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError) {
                // An HTTP error means the server was reached, so hasInternet stays true in that
                // case.
                hasInternet = !www.isNetworkError;
                Debug.Log("WaterLogger - UnityRestClient - " + string.Format("Failed to retrieve data from game config {0} {1}", www.responseCode,www.error));

                // 404 is treated as final. Every other failure schedules another attempt.
                if (www.responseCode != 404) {
                    StartCoroutine(this.Retry());
                }
                www.Dispose();
                yield break;
            } else {
                // Success resets the backoff, so the next failure streak starts again at the
                // shortest wait.
                this.retries = 1;
                hasInternet = true;
                try {
                    if (string.IsNullOrEmpty(www.downloadHandler.text)) {
                        throw new System.Exception("JSON Empty");
                    }
                    Debug.Log("WaterLogger - UnityRestClient - " + string.Format("get config from remote: {0}", www.downloadHandler.text));
                    // JsonUtility fills only fields matching ConfigData, such as adCd. Absent
                    // fields keep their defaults, e.g. 0.
                    WaterConfig.getInstance().config = JsonUtility.FromJson<ConfigData>(www.downloadHandler.text);
                } catch (System.Exception e) {
                    Debug.Log("WaterLogger - UnityRestClient - " + e.ToString());
                    WaterConfig.getInstance().config = null;
                    // A parse failure raises no change event and schedules no retry.
                    www.Dispose();
                    yield break;
                }
            }
            www.Dispose();
            if (this.onRemoteDataChanged != null) {
                // The event args are always null. Listeners read WaterConfig.getInstance().config
                // instead.
                this.onRemoteDataChanged(this, null);
            }
        }


        
        /// <summary>
        /// Network Requests should be retried per default. This one does exactly that.
        /// The longer the request fails the longer is the exponential backoff.
        /// </summary>
        /// <returns>The retry.</returns>
        IEnumerator Retry() {
            // retries runs from 1 to 10, so one failure streak gets at most ten retries.
            if (this.retries > 10) {
                //There is no sense in retrying more.
                yield break;
            }
            //Exponential backoff...
            float to_wait;
            // 2^retries * 100 ms: the first retry waits 200 ms, the tenth 102400 ms (about 102 s).
            to_wait = (Mathf.Pow(2, this.retries) * 100);
            this.retries++;
            yield return new WaitForSeconds(to_wait * 0.001f);
            //Make sure that I am not retreiving the info twice...
            yield return WaitFinishRetreivingInfo();
            // Retry is started while the failing fetch still holds retreiveInfo. The wait above
            // lets that fetch finish first.
            StartCoroutine(this.startGetConfig());
        }

        IEnumerator WaitFinishRetreivingInfo() {
            while (this.retreiveInfo) {
                yield return null;
            }
        }
        /// <summary>
        /// Delegate which can be used to handle cases when the data is changed
        /// In other words an event which can be listened
        /// </summary>
        /// <param name="sender">The one which invokes the event</param>
        /// <param name="e">null</param>
        public delegate void RemoteDataChangedEventHandler(object sender, System.EventArgs e);


    }
}

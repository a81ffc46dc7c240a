/*
 * Sends JSON POST requests through one MonoBehaviour instance and hands each reply to a callback.
 * post checks that a token exists, wraps the caller's callback, and starts the postStart
 * coroutine. postStart sends the body with the saved token and decodes the JSON reply. The wrapper
 * then handles update prompts and error codes, and copies common user fields into UserInfoMgr
 * before passing on the data table.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using UnityEngine.Events;

namespace NetEarnSDK {
    public class HttpsClientController : MonoBehaviour {
        /// <summary>
        /// Set by the first Awake; any later copy destroys its GameObject. Instance stays null
        /// until one component has awoken.
        /// </summary>
        private static HttpsClientController instance;

        public static HttpsClientController Instance {
            get {
                return instance;
            }
        }

        public OnServerError onServerError = new OnServerError();
        public class OnServerError : UnityEvent<int>{}
        
        void Awake() {
            if (instance != null) {
                Destroy(this.gameObject);
                return;
            }
            else {
                instance = this;
            }
        }
        /// <summary>
        /// Listeners receive every nonzero code. A 401 also clears the saved token, which fires
        /// UserInfoMgr's token-expired event.
        /// </summary>
        private void onError(int code, Hashtable res) {
            onServerError.Invoke(code);
            if (code == 401) {
                UserInfoMgr.Instance.clearToken();
            }
        }

        /// <summary>
        /// Only keys present in the reply are copied. The casts expect bools and strings from the
        /// decoder, and "level" is parsed from its text form and also saved under the "Level" key.
        /// </summary>
        private void onRespCommonData(Hashtable d) {
            if (d.Contains("coin")) {
                UserInfoMgr.Instance.coin = d["coin"].ToString();
            }
            if (d.Contains("is_verified")) {
                UserInfoMgr.Instance.isVertify = (bool)d["is_verified"];
            }
            if (d.Contains("is_visitor"))
            {
                UserInfoMgr.Instance.isVisitor = (bool)d["is_visitor"];
            }
            if (d.Contains("token")) {
                UserInfoMgr.Instance.token = (string)d["token"];
            }
            if (d.Contains("headimgurl")){
                UserInfoMgr.Instance.headImgUrl = (string)d["headimgurl"];
            }
            if (d.Contains("nickname"))
            {
                UserInfoMgr.Instance.nickName = (string)d["nickname"];
            }            
            if (d.Contains("level"))
            {
                UserInfoMgr.Instance.GoldLevel = int.Parse(d["level"].ToString());
                PlayerPrefs.SetInt("Level", UserInfoMgr.Instance.GoldLevel);
            }
        }

        public void post(byte[] data, string url, Action<Hashtable> action) {

            // Only the auth endpoint may be called without a token. Any other call without one
            // clears the token and reports null at once, without sending a request.
            if (url != HttpApiHelps.SERVER_API_HTTPS_AUTH && !UserInfoMgr.Instance.hasToken()) {
                UserInfoMgr.Instance.clearToken();
                action(null);
                return;
            }

            Action<Hashtable> actionData = (res) => {
                if (res == null) {
                    action(null);
                    return;
                }

                int code = Convert.ToInt32(res["code"]);

                //检查是否升级
                if ((bool)res["is_update"])
                {
                    if (res.Contains("update_info"))
                    {
                        Application.OpenURL(((Hashtable)res["update_info"])["url"] as string);
                        return;
                    }
                }

                if (code != 0) {
                    onError(code, res);
                    action(null);
                    return;
                }
                if (res.Contains("data")) {
                    Hashtable d = res["data"] as Hashtable;
                    if (d != null) {
                        onRespCommonData(d);
                    }
                    // A "data" value that is not a table gives the caller an empty Hashtable,
                    // while a missing "data" key gives null.
                    action(d == null ? new Hashtable() : d);
                    return;
                }
                action(null);
            };
            StartCoroutine(postStart(url, data, actionData));
        }

        IEnumerator postStart(string url, byte[] data, Action<Hashtable> action) {
            UnityWebRequest request = UnityWebRequest.Post(url, "");

            request.SetRequestHeader("Content-Type", "application/json");           
            if (UserInfoMgr.Instance.hasToken()) {
                request.SetRequestHeader("Authorization", UserInfoMgr.Instance.token);
            }          
            request.uploadHandler = new UploadHandlerRaw(data);
            yield return request.SendWebRequest();            
            // isHttpError covers HTTP status errors only. Network errors reach the responseCode
            // check, which reports null for any status except 200.
            if (request.isHttpError){
                action(null);
                Debug.Log("[UrlController]request.responseCode = " + request.error);
            }
            else {
                if (request.responseCode == 200){
                    // The cast throws if the decoded value is neither a Hashtable nor null.
                    Hashtable json = (Hashtable)MiniJSON.jsonDecode(request.downloadHandler.text);
                    action(json);
                }
                else{
                    action(null);
                    Debug.Log("[UrlController]request.responseCode = " + request.responseCode);
                }
            }
            request.Dispose();
        }
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;

namespace Common {
    public class ABResourceManager : MonoBehaviour {

        public static string[] ENCRY_BUNDLES = { "persons", "blocks", "sidebar", "railing", "portal", "bomb", "longstick" };
        public static Dictionary<string, AssetBundle> abDict = new Dictionary<string, AssetBundle>();
        public static Dictionary<string, GameObject> goDict = new Dictionary<string, GameObject>();

        private static bool isFinishInit = false;


        void Awake() {
            if (this.gameObject.name.Equals("ABResourceManagerInGame") && this.transform.Find("/ABResourceManager") != null) {
                return;
            }
            else if (this.gameObject.name.Equals("ABResourceManagerInGame") && this.transform.Find("/ABResourceManager") == null) {
                this.gameObject.name = "ABResourceManager";
            }

            StartCoroutine(load());

            DontDestroyOnLoad(this.gameObject);
        }

        public bool isFinish() {
            return isFinishInit;
        }

        public IEnumerator load() {

#if UNITY_EDITOR_OSX
            foreach (string abName in ENCRY_BUNDLES) {
                loadIOSAB(abName);
            }
#elif UNITY_EDITOR_WIN

#elif UNITY_IOS
            foreach (string abName in ENCRY_BUNDLES) {
                loadIOSAB(abName);
            }
#elif UNITY_ANDROID

            foreach (string abName in ENCRY_BUNDLES) {
                yield return StartCoroutine(loadAndroidAB(abName));
            }
#elif UNITY_PLAYER
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                foreach (string abName in ENCRY_BUNDLES)
                {
                    loadIOSAB(abName);
                }
            }
            else if (Application.platform == RuntimePlatform.Android) {
                foreach (string abName in ENCRY_BUNDLES)
                {
                    yield return StartCoroutine(loadAndroidAB(abName));
                }
            }
#endif
            isFinishInit = true;

            yield return null;
        }

        private void loadIOSAB(string abName) {
            string path = Application.streamingAssetsPath + "/" + abName;

            if (!File.Exists(path)) {
                return;
            }

            var bundle = AssetBundle.LoadFromMemory(Alg.EncyptOrDesAsset(GetFileData(path)));

            abDict[abName] = bundle;
        }

        private IEnumerator loadAndroidAB(string abName) {
            string path = Application.streamingAssetsPath + "/" + abName;

            UnityWebRequest request = UnityWebRequest.Get(path);
            yield return request.SendWebRequest();

            if (!request.isNetworkError && !request.isHttpError) {
                var bundle = AssetBundle.LoadFromMemory(Alg.EncyptOrDesAsset(request.downloadHandler.data));
                abDict[abName] = bundle;
            }
            request.Dispose();
        }


        private static byte[] GetFileData(string fileUrl) {
            FileStream fileStream = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            int Length = (int)fileStream.Length;
            byte[] bytes = new byte[Length];
            fileStream.Read(bytes, 0, Length);
            fileStream.Close();
            return bytes;
        }


        /// <summary>
        /// 加载音频
        /// </summary>
        /// <param name="abName">session 名称</param>
        /// <param name="audioName">声音名称</param>
        public AudioClip GetAudioClip(string abName, string audioName) {
            return Resources.Load<AudioClip>($"Audio/{audioName}");
        }
    }
}

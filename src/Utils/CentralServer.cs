/*
 * Fetches text from two configured URLs, a server list and a latest version. Each fetch is a GET
 * request run in a coroutine, and the callback gets a FetchResult plus the response body, or null
 * on failure. In Awake, an optional servers_override.txt under StreamingAssets replaces both URLs.
 * Its first line is the server list URL and its second line is the version URL.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace FacilityManager.Utils
{
    public class CentralServer : MonoBehaviour
    {
        [Header("Connencton")]
        [SerializeField]
        private string _fetchServersUrl;
        [SerializeField]
        private string _getVersionUrl;

        void Awake()
        {
            var serversFile = Application.streamingAssetsPath + "/servers_override.txt";
            // Without the override file, the inspector values stay in use.
            if (!File.Exists(serversFile)) return;
            
            Debug.Log("Found central server overrides");
            var data = File
                .ReadAllText(serversFile)
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            _fetchServersUrl = data[0];
            _getVersionUrl = data[1];
        }
        
        public void GetLastVersion(Action<FetchResult, string> onReceiveHandler)
        {
            StartCoroutine(FetchData(_getVersionUrl, onReceiveHandler));
        }
        
        public void GetServers(Action<FetchResult, string> onReceiveHandler)
        {
            StartCoroutine(FetchData(_fetchServersUrl, onReceiveHandler));
        }

        private IEnumerator FetchData(string url, Action<FetchResult, string> onReceiveHandler)
        {
            // The using declaration disposes the request when the coroutine finishes.
            using var postRequest = UnityWebRequest.Get(url);
            yield return postRequest.SendWebRequest();

            // Network and HTTP errors both report Failed with null data. The null-conditional call
            // allows a null handler.
            if (postRequest.isNetworkError || postRequest.isHttpError)
            {
                onReceiveHandler?.Invoke(FetchResult.Failed, null);
                yield break;
            }

            var data = postRequest.downloadHandler.text;
            // The body is passed on unparsed, so parsing is left to the caller.
            onReceiveHandler?.Invoke(FetchResult.Success, data);
        }
        
        public enum FetchResult
        {
            Success,
            Failed,
        }
        
    }
}

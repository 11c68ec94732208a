using System;
using System.Collections;
using System.Text;

using MiniJSON;

using UnityEngine;

namespace VALROVIA.GameServer.Api
{
	public class GameServer
	{
        // Method(s) for interacting with VALROVIA.GameServer.Api.GameServer
        //	Method for POSTing a data blob with Unity's WWW class
        private static string errorMsg = string.Empty;
        private static string csrf;
        private static string serverURL;
        private static string postURL;
        private static UTF8Encoding encoding = new System.Text.UTF8Encoding();

        public static void SetCSRF(string _csrf)
        {
            csrf = _csrf;
        }

        public static void SetServerURL(string _serverURL)
        {
            serverURL = _serverURL;
            // Must run before PostData or GetData, since both build every request URL from
            // postURL.
            postURL = serverURL + "/api/user_game_data";
        }

        public static string GetServerURL()
        {
            return serverURL;
        }

        /// <summary>
        /// Yields the WWW request first and the response text last, so a wrapper such as the
        /// controller's StartCoroutine&lt;string&gt; reads the text as its value; on a request
        /// error it throws instead.
        /// </summary>
        public static IEnumerator PostData(string game_slug, string file, string data)
		{
            Hashtable postHeader = new Hashtable();
            postHeader.Add("Content-Type", "text/json");
            postHeader.Add("Content-Length", data.Length.ToString());

            // Backslashes in the file name become underscores, so a\b is sent as a_b.
            string url = postURL + "/" + game_slug + "/" + file.Replace("\\", "_");

            WWW www = new WWW(url, encoding.GetBytes(data), postHeader);
            yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				throw new Exception(www.error);
			}
			
            Debug.Log("TEXT:" + www.text);
            yield return www.text;
		}

        public static IEnumerator GetData(string game_slug, string file)
        {
            string url = postURL + "/" + game_slug + "/" + file.Replace("\\", "_");

            WWW www = new WWW(url);
            yield return www;

			if(!string.IsNullOrEmpty(www.error))
			{
				throw new Exception(www.error);
			}

            Debug.Log("TEXT:" + www.text);
            yield return www.text;
		}

        /// <summary>
        /// Will display the error to GUI.
        /// </summary>
        /// <param name="_message"> It must be a short and simple message. </param>
        public static void SetError(string _message)
        {
            // The first error stays: a new message replaces it only after it has been cleared with
            // an empty one.
            if (string.IsNullOrEmpty(errorMsg) || string.IsNullOrEmpty(_message))
            {
                Debug.Log("Setting GUI Error: " + _message);
                errorMsg = _message;
            }
        }

        public static string GetError()
        {
            return errorMsg;
        }
    }
}

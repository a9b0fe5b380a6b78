// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): login succeeds online and its token is kept on the device
// (Application.persistentDataPath); "me/photos" POST keeps the uploaded image in Host.SocialFolder and answers with its id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		static FB() { Host.Resetting += () => IsInitialized = false; }

		private static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "facebook-token"); } }

		private static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return File.Exists(TokenFile); } }

		/// <summary>
		/// onHideUnity is never called here; the SDK calls it when its own UI covers the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			Debug.Log("[FB] initialized");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Result result = new Result();
			if (!IsInitialized || !Online)
			{
				result.Error = IsInitialized ? "Network unavailable" : "FB.Init() has not been called";
			}
			else
			{
				// Every requested permission is granted without a login dialog, unlike the SDK,
				// which asks the user.
				string granted = string.Join(",", permissions);
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(TokenFile, granted);
				result.RawResult = "{\"user_id\":\"f01\",\"granted_permissions\":\"" + granted + "\"}";
			}
			Debug.Log("[FB] login: " + (result.Error ?? result.RawResult));
			callback(result);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Result result = new Result();
			Dictionary<string, byte[]> parts = formData == null ? new Dictionary<string, byte[]>() : Parts(formData);
			if (!IsLoggedIn || !Online)
			{
				result.Error = IsLoggedIn ? "Network unavailable" : "An active access token must be used";
			}
			else if (query != "me/photos" || method != HttpMethod.POST)
			{
				// Only this one Graph request is served here; the SDK sends any path and method to
				// the Graph API.
				result.Error = "Unsupported request: " + method + " " + query;
			}
			else if (!File.ReadAllText(TokenFile).Split(',').Contains("publish_actions"))
			{
				result.Error = "(#200) Requires publish_actions permission";
			}
			else if (!parts.ContainsKey(""))
			{
				result.Error = "(#324) Requires upload file";
			}
			else
			{
				string folder = Host.SocialFolder;
				Directory.CreateDirectory(folder);
				int id = Directory.GetFiles(folder, "*.png").Length + 1;
				while (File.Exists(Path.Combine(folder, id + ".png")))
				{
					id++;
				}
				File.WriteAllBytes(Path.Combine(folder, id + ".png"), parts[""]);
				File.WriteAllBytes(Path.Combine(folder, id + ".txt"), parts.ContainsKey("caption") ? parts["caption"] : new byte[0]);
				result.ResultDictionary["id"] = id.ToString();
				result.RawResult = "{\"id\":\"" + id + "\"}";
			}
			Debug.Log("[FB] " + method + " " + query + ": " + (result.Error ?? result.RawResult));
			callback(result);
		}

		// The form's fields by name, read back from its multipart/form-data body; the (first) uploaded file is under "".
		private static Dictionary<string, byte[]> Parts(WWWForm form)
		{
			Dictionary<string, byte[]> parts = new Dictionary<string, byte[]>();
			string boundary = "--" + Regex.Match(form.headers["Content-Type"], "boundary=\"?([^\";]+)").Groups[1].Value;
			foreach (string part in Encoding.Latin1.GetString(form.data).Split(boundary))
			{
				int body = part.IndexOf("\r\n\r\n");
				if (body < 0)
				{
					continue;
				}
				string head = part.Substring(0, body);
				string name = head.Contains("filename=") ? "" : Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
				if (!parts.ContainsKey(name))
				{
					parts[name] = Encoding.Latin1.GetBytes(part.Substring(body + 4, part.Length - body - 6));
				}
			}
			return parts;
		}
	}
}

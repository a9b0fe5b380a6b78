// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP GET through HttpClient; a coroutine that yields it waits until the answer (or the error) is in. Offline (Player `net off`) it fails at once.
// The frame loop waits for the requests in flight (Settle), so that the answer of a server on this machine is there by the next frame, whatever the real time.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> inFlight = new List<Task>();

		readonly Task request;
		byte[] bytes;
		string failure;

		public WWW(string url)
		{
			request = Application.internetReachability == NetworkReachability.NotReachable
				? Task.FromException(new HttpRequestException("Cannot resolve destination host"))
				: Get(url);
			inFlight.Add(request);
		}

		// Waits for the requests made since the last frame, 5 s at most.
		internal static void Settle()
		{
			if (inFlight.Count == 0) return;
			try { Task.WaitAll(inFlight.ToArray(), TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
			inFlight.Clear();
		}

		async Task Get(string url)
		{
			using (HttpResponseMessage response = await client.GetAsync(url))
			{
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		public bool isDone { get { return request.IsCompleted; } }

		public override bool keepWaiting { get { return !isDone; } }

		public string error
		{
			get
			{
				if (!isDone)
					return null;
				return request.Exception != null ? request.Exception.InnerException.Message : failure;
			}
		}

		public string text { get { return isDone && bytes != null ? Encoding.UTF8.GetString(bytes) : ""; } }

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}

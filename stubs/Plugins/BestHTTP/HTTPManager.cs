// Stands in for the BestHTTP library (HTTPManager, HTTPRequest, HTTPResponse): real GET requests through System.Net.Http (file:// read from disk), answered on the engine's frame loop.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

	public class HTTPRequest
	{
		internal HTTPRequest() { }
	}

	public class HTTPResponse
	{
		public string DataAsText { get; private set; }
		internal HTTPResponse(string dataAsText) { DataAsText = dataAsText; }
	}

	public static class HTTPManager
	{
		static readonly HttpClient s_client = new HttpClient();
		static Delegator s_delegator;

		// Carries the coroutines that hand finished requests to their callbacks on the frame loop (the main thread).
		sealed class Delegator : MonoBehaviour { }

		/// <summary>Starts a GET of url; callback gets the response, or null when no answer came.</summary>
		public static HTTPRequest SendRequest(string url, OnRequestFinishedDelegate callback)
		{
			HTTPRequest request = new HTTPRequest();
			Task<HTTPResponse> fetch = Fetch(new Uri(url));
			if (s_delegator == null)
			{
				GameObject go = new GameObject("HTTP Update Delegator");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_delegator = go.AddComponent<Delegator>();
			}
			s_delegator.StartCoroutine(Finish(request, fetch, callback));
			return request;
		}

		static async Task<HTTPResponse> Fetch(Uri uri)
		{
			try
			{
				if (uri.IsFile) return new HTTPResponse(File.ReadAllText(uri.LocalPath));
				using (HttpResponseMessage m = await s_client.GetAsync(uri).ConfigureAwait(false))
					return new HTTPResponse(await m.Content.ReadAsStringAsync().ConfigureAwait(false));
			}
			catch (Exception e)
			{
				Debug.Log("HTTP request " + uri + " failed: " + e.Message);
				return null;
			}
		}

		static IEnumerator Finish(HTTPRequest request, Task<HTTPResponse> fetch, OnRequestFinishedDelegate callback)
		{
			while (!fetch.IsCompleted) yield return null;
			if (callback != null) callback(request, fetch.Result);
		}
	}
}

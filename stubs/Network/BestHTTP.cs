// Stand-in for the BestHTTP plug-in (not available here): a real GET with HttpClient, always through HTTPManager.Proxy.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public static class HTTPManager
	{
		/// <summary>The server stand-in, set by the host; every request goes through it. Null: requests end in Error.</summary>
		public static Uri Proxy;
		public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(10);

		internal static void Hook()
		{
			Engine.Resetting -= OnReset;
			Engine.Resetting += OnReset;
		}

		/// <summary>Bumped on Engine reset, so a request sent before it never calls back after it.</summary>
		internal static int generation;

		static void OnReset() { Proxy = null; generation++; }
	}

	public class HTTPRequest
	{
		public Uri Uri;
		public OnRequestFinishedDelegate Callback;
		public HTTPRequestStates State = HTTPRequestStates.Initial;
		public Exception Exception;
		public HTTPResponse Response;
		int sentIn;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			Callback = callback;
			HTTPManager.Hook();
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Queued;
			sentIn = HTTPManager.generation;
			Uri proxy = HTTPManager.Proxy;
			if (proxy == null)
				Finish(HTTPRequestStates.Error, null, new Exception("No proxy set: requests only go to the local server stand-in"));
			else
				// The local server answers at once; waiting here keeps the callback on the next frame.
				Task.Run(() => Fetch(proxy)).Wait();
			return this;
		}

		async Task Fetch(Uri proxy)
		{
			State = HTTPRequestStates.Processing;
			HttpClientHandler handler = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true };
			using (HttpClient client = new HttpClient(handler) { Timeout = HTTPManager.RequestTimeout })
			{
				try
				{
					using (HttpResponseMessage msg = await client.GetAsync(Uri))
					{
						byte[] data = await msg.Content.ReadAsByteArrayAsync();
						Finish(HTTPRequestStates.Finished, new HTTPResponse((int)msg.StatusCode, msg.ReasonPhrase, data), null);
					}
				}
				catch (TaskCanceledException e) { Finish(HTTPRequestStates.TimedOut, null, e); }
				catch (Exception e) { Finish(HTTPRequestStates.Error, null, e); }
			}
		}

		/// <summary>State, response and callback are all set on the frame loop.</summary>
		void Finish(HTTPRequestStates state, HTTPResponse response, Exception e)
		{
			Engine.Post(() =>
			{
				if (sentIn != HTTPManager.generation) return;
				State = state;
				Response = response;
				Exception = e;
				if (Callback != null) Engine.Safe(() => Callback(this, response));
			});
		}
	}

	public class HTTPResponse
	{
		public int StatusCode;
		public string Message;
		public byte[] Data;

		public HTTPResponse(int statusCode, string message, byte[] data)
		{
			StatusCode = statusCode;
			Message = message;
			Data = data;
		}

		public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
		public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
	}
}

// Stand-in for the DownloadManager helper script (outside code, not available here): fetches bundle folders from the server stand-in into a cache.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;

/// <summary>A bundle is the server folder serverUrl + name; each frame every running download fetches one more file.</summary>
public class DownloadManager
{
	/// <summary>E.g. "http://127.0.0.1:PORT/bundles/", set by the host; only a loopback host is fetched.</summary>
	public static string serverUrl;

	static DownloadManager instance;
	static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
	const string Marker = ".complete";

	class Job
	{
		public string url;
		public int priority;
		public List<string> files;
		public int done;
		public WWW www;
		public string error;
		public bool Over { get { return www != null || error != null; } }
	}

	readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();

	public static DownloadManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DownloadManager();
				Engine.Ticking += instance.Tick;
				Engine.Resetting -= OnReset;
				Engine.Resetting += OnReset;
			}
			return instance;
		}
	}

	static void OnReset()
	{
		if (instance != null) Engine.Ticking -= instance.Tick;
		instance = null;
		serverUrl = null;
	}

	internal static string CacheRoot { get { return Engine.dataPath == null ? null : Path.Combine(Engine.dataPath, "BundleCache"); } }
	static string CacheDir(string url) { return CacheRoot == null ? null : Path.Combine(CacheRoot, url); }

	/// <summary>Starts a download (or a load from the cache); a running or done one is left as it is, a failed one starts again.</summary>
	public void StartDownload(string url) { StartDownload(url, 0); }

	public void StartDownload(string url, int priority)
	{
		if (jobs.TryGetValue(url, out Job job) && job.error == null) return;
		jobs[url] = new Job { url = url, priority = priority };
	}

	/// <summary>For StartCoroutine: starts the download when not yet started, ends when it is done or failed (or stopped).</summary>
	public IEnumerator WaitDownload(string url)
	{
		if (!jobs.ContainsKey(url)) StartDownload(url);
		Job job = jobs[url];
		while (!job.Over && jobs.TryGetValue(url, out Job now) && now == job) yield return null;
	}

	public WWW GetWWW(string url) { return jobs.TryGetValue(url, out Job job) ? job.www : null; }

	public string GetError(string url) { return jobs.TryGetValue(url, out Job job) ? job.error : null; }

	/// <summary>Average share of files done over the bundles (a done bundle counts 1).</summary>
	public float ProgressOfBundles(string[] urls)
	{
		if (urls == null || urls.Length == 0) return 0f;
		float sum = 0f;
		foreach (string url in urls)
		{
			if (!jobs.TryGetValue(url, out Job job)) continue;
			if (job.www != null) sum += 1f;
			else if (job.files != null && job.files.Count > 0) sum += (float)job.done / job.files.Count;
		}
		return sum / urls.Length;
	}

	public bool IsBundleCached(string url)
	{
		string dir = CacheDir(url);
		return dir != null && File.Exists(Path.Combine(dir, Marker));
	}

	public void DisposeWWW(string url)
	{
		if (!jobs.TryGetValue(url, out Job job)) return;
		if (job.www != null) job.www.Dispose();
		jobs.Remove(url);
	}

	/// <summary>Drops the downloads in progress; done and failed ones stay.</summary>
	public void StopAll()
	{
		foreach (Job job in jobs.Values.Where(j => !j.Over).ToList()) jobs.Remove(job.url);
	}

	void Tick()
	{
		foreach (Job job in jobs.Values.Where(j => !j.Over).OrderByDescending(j => j.priority).ToList())
		{
			try { Step(job); }
			catch (Exception e) { Fail(job, e is AggregateException && e.InnerException != null ? e.InnerException.Message : e.Message); }
		}
	}

	/// <summary>One step: from the cache at once, else the listing, then one file.</summary>
	void Step(Job job)
	{
		string dir = CacheDir(job.url);
		if (dir == null) { Fail(job, "no data folder set"); return; }
		if (job.files == null && IsBundleCached(job.url)) { Done(job, dir, "loaded from the cache"); return; }
		if (serverUrl == null) { Fail(job, "no server url set"); return; }
		Uri baseUri = new Uri(serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/");
		if (!baseUri.IsLoopback) { Fail(job, "server url is not on this machine: " + serverUrl); return; }
		Uri folder = new Uri(baseUri, Uri.EscapeDataString(job.url) + "/");
		if (job.files == null)
		{
			byte[] listing = Get(folder, out string error);
			if (listing == null) { Fail(job, error); return; }
			job.files = System.Text.Encoding.UTF8.GetString(listing).Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			Directory.CreateDirectory(dir);
		}
		else if (job.done < job.files.Count)
		{
			string name = job.files[job.done];
			byte[] data = Get(new Uri(folder, Uri.EscapeDataString(name)), out string error);
			if (data == null) { Fail(job, error); return; }
			File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(name)), data);
			job.done++;
		}
		if (job.done == job.files.Count)
		{
			File.WriteAllText(Path.Combine(dir, Marker), job.files.Count + "\n");
			Done(job, dir, "downloaded " + job.files.Count + " files");
		}
	}

	static byte[] Get(Uri uri, out string error)
	{
		using (HttpResponseMessage msg = client.Send(new HttpRequestMessage(HttpMethod.Get, uri)))
		{
			error = msg.IsSuccessStatusCode ? null : (int)msg.StatusCode + " " + msg.ReasonPhrase + " (" + uri + ")";
			return error == null ? msg.Content.ReadAsByteArrayAsync().Result : null;
		}
	}

	void Done(Job job, string dir, string how)
	{
		job.www = new WWW(new AssetBundle(job.url, dir));
		Debug.Log("DownloadManager: " + job.url + " " + how);
	}

	void Fail(Job job, string error)
	{
		job.error = error;
		Debug.Log("DownloadManager: " + job.url + " failed: " + error);
	}
}

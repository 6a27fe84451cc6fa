// Stand-in for the game's config and content server (not available here): HTTP/1.1 on 127.0.0.1 over a folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>GET of a path gives the file, of a folder its file names one a line; a whole URL in the request line is served by its path.</summary>
public static class ServerStandIn
{
	static TcpListener listener;
	static Thread thread;
	static string root;

	public static int Start(string folder)
	{
		Stop();
		root = Path.GetFullPath(folder);
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		TcpListener own = listener;
		thread = new Thread(() => Accept(own)) { IsBackground = true, Name = "ServerStandIn" };
		thread.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	public static void Stop()
	{
		if (listener == null) return;
		listener.Stop();
		thread.Join(2000);
		listener = null;
		thread = null;
	}

	static void Accept(TcpListener own)
	{
		while (true)
		{
			TcpClient client;
			try { client = own.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				client.ReceiveTimeout = client.SendTimeout = 5000;
				NetworkStream stream = client.GetStream();
				string requestLine = ReadLine(stream);
				while (ReadLine(stream).Length > 0) { }
				string[] parts = requestLine.Split(' ');
				byte[] body = parts.Length == 3 && parts[0] == "GET" ? Find(parts[1]) : null;
				string head = body != null ? "200 OK" : "404 Not Found";
				if (body == null) body = Encoding.UTF8.GetBytes("Not found\n");
				string header = "HTTP/1.1 " + head + "\r\nContent-Length: " + body.Length
					+ "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n";
				byte[] h = Encoding.ASCII.GetBytes(header);
				stream.Write(h, 0, h.Length);
				stream.Write(body, 0, body.Length);
			}
			catch (Exception) { }
		}
	}

	/// <summary>Reads one header line (CRLF stripped); bounded to 8 KB.</summary>
	static string ReadLine(Stream stream)
	{
		StringBuilder sb = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n')
		{
			if (b != '\r') sb.Append((char)b);
			if (sb.Length > 8192) throw new IOException("header line too long");
		}
		if (b < 0 && sb.Length == 0) throw new IOException("connection closed");
		return sb.ToString();
	}

	/// <summary>The bytes for a request target, or null when there is nothing there.</summary>
	static byte[] Find(string target)
	{
		if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
		{
			if (!Uri.TryCreate(target, UriKind.Absolute, out Uri uri)) return null;
			target = uri.AbsolutePath;
		}
		int q = target.IndexOfAny(new[] { '?', '#' });
		if (q >= 0) target = target.Substring(0, q);
		string rel = Uri.UnescapeDataString(target).TrimStart('/');
		string path = Path.GetFullPath(Path.Combine(root, rel));
		if (path != root && !path.StartsWith(root + Path.DirectorySeparatorChar)) return null;
		if (File.Exists(path)) return File.ReadAllBytes(path);
		if (!Directory.Exists(path)) return null;
		string[] names = Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		return Encoding.UTF8.GetBytes(string.Concat(names.Select(n => n + "\n")));
	}
}

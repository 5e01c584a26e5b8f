// Stand-in for the Unity engine: WWW and WWWForm (real HTTP through HttpWebRequest on a background thread).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string m_url;
		volatile bool m_done;
		volatile float m_progress;
		byte[] m_bytes = new byte[0];
		string m_error;
		bool m_isBundle;
		AssetBundle m_bundle;
		HttpWebRequest m_request;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			var thread = new Thread(() => Run(postData, headers)) { IsBackground = true, Name = "WWW " + url };
			thread.Start();
		}

		/// <summary>
		/// The hash is ignored and nothing is cached in this stub, so every call downloads again.
		/// Unity instead returns a cached bundle matching the hash without downloading it anew.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url) { m_isBundle = true }; }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null || m_bytes.Length == 0) return null;
				// The bundle gets only a name taken from the last segment of the URL path, and the
				// downloaded bytes are never loaded into it, unlike Unity, which builds the bundle
				// from the data.
				return m_bundle ?? (m_bundle = new AssetBundle { name = Path.GetFileName(new Uri(m_url).AbsolutePath) });
			}
		}

		public void Dispose()
		{
			try { m_request?.Abort(); } catch (Exception) { }
		}

		void Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(m_url);
				m_request = req;
				req.Method = postData != null ? "POST" : "GET";
				req.Timeout = 60000;
				req.ReadWriteTimeout = 60000;
				if (headers != null)
					foreach (var h in headers)
					{
						switch (h.Key.ToLowerInvariant())
						{
							case "content-type": req.ContentType = h.Value; break;
							case "user-agent": req.UserAgent = h.Value; break;
							case "accept": req.Accept = h.Value; break;
							case "referer": req.Referer = h.Value; break;
							case "content-length": case "host": case "connection": break;
							default: req.Headers[h.Key] = h.Value; break;
						}
					}
				if (postData != null)
				{
					if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
					req.ContentLength = postData.Length;
					using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				HttpWebResponse resp;
				try { resp = (HttpWebResponse)req.GetResponse(); }
				catch (WebException e) when (e.Response is HttpWebResponse)
				{
					resp = (HttpWebResponse)e.Response;
					m_error = (int)resp.StatusCode + " " + resp.StatusDescription;
				}
				using (resp)
				{
					using (Stream s = resp.GetResponseStream())
					using (var ms = new MemoryStream())
					{
						long total = resp.ContentLength;
						var buf = new byte[16384];
						int n;
						while ((n = s.Read(buf, 0, buf.Length)) > 0)
						{
							ms.Write(buf, 0, n);
							if (total > 0) m_progress = Math.Min(0.99f, (float)ms.Length / total);
						}
						m_bytes = ms.ToArray();
					}
				}
				if (m_isBundle && m_error == null && m_bytes.Length == 0) m_error = "empty asset bundle";
			}
			catch (Exception e)
			{
				m_error = e.Message;
				m_bytes = new byte[0];
			}
			finally
			{
				m_done = true;
			}
		}
	}

	public class WWWForm
	{
		readonly StringBuilder m_data = new StringBuilder();
		readonly Dictionary<string, string> m_headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (m_data.Length > 0) m_data.Append('&');
			m_data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(m_headers); } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_data.ToString()); } }
	}
}

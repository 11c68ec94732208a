// Part of the stand-in for the Unity engine (stubs/UnityEngine): WWW, a download running in the background
// with one shared HttpClient (its default handler honours the http_proxy/https_proxy settings, so a server
// the code names can be pointed at this machine by a setting). GET without post data, POST with it (the
// Hashtable's headers applied; Content-Length is left to HttpClient). file:// URLs read the local file.
// A coroutine that yields a WWW goes on once isDone; the download runs in real time, so a frame that waits
// for one lasts up to its 1/30 s of wall time (WaitDone). error is null on success, "<status code> <reason>"
// for an HTTP failure, else the exception's message.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly Task m_Task;
		private volatile bool m_IsDone;
		private byte[] m_Bytes;
		private string m_Error;
		private string m_Text;

		public WWW(string _Url)
			: this(_Url, null, null)
		{
		}

		public WWW(string _Url, byte[] _PostData, Hashtable _Headers)
		{
			m_Url = _Url;
			m_Task = Task.Run(() => Fetch(_PostData, _Headers));
		}

		// waits at most _Milliseconds of wall time for the download to end
		internal void WaitDone(int _Milliseconds)
		{
			m_Task.Wait(_Milliseconds);
		}

		private async Task Fetch(byte[] _PostData, Hashtable _Headers)
		{
			byte[] l_Bytes = null;
			string l_Error = null;
			try
			{
				Uri l_Uri = new Uri(m_Url);
				if (l_Uri.IsFile)
				{
					l_Bytes = await File.ReadAllBytesAsync(l_Uri.LocalPath).ConfigureAwait(false);
				}
				else
				{
					HttpRequestMessage l_Request = new HttpRequestMessage(_PostData != null ? HttpMethod.Post : HttpMethod.Get, l_Uri);
					if (_PostData != null)
					{
						l_Request.Content = new ByteArrayContent(_PostData);
						l_Request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (_Headers != null)
					{
						foreach (DictionaryEntry l_Entry in _Headers)
						{
							string l_Name = l_Entry.Key as string;
							string l_Value = l_Entry.Value == null ? string.Empty : l_Entry.Value.ToString();
							if (l_Name == null || string.Equals(l_Name, "Content-Length", StringComparison.OrdinalIgnoreCase))
								continue;
							if (l_Request.Content != null && l_Name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								l_Request.Content.Headers.Remove(l_Name);
								l_Request.Content.Headers.TryAddWithoutValidation(l_Name, l_Value);
							}
							else
							{
								l_Request.Headers.Remove(l_Name);
								l_Request.Headers.TryAddWithoutValidation(l_Name, l_Value);
							}
						}
					}
					using (HttpResponseMessage l_Response = await s_Client.SendAsync(l_Request).ConfigureAwait(false))
					{
						l_Bytes = await l_Response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!l_Response.IsSuccessStatusCode)
							l_Error = (int)l_Response.StatusCode + " " + l_Response.ReasonPhrase;
					}
				}
			}
			catch (Exception l_Ex)
			{
				l_Error = l_Ex.Message;
			}
			m_Bytes = l_Bytes ?? new byte[0];
			m_Error = l_Error;
			m_IsDone = true;
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public string error
		{
			get { return m_IsDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_IsDone ? m_Bytes : new byte[0]; }
		}

		// the body as UTF-8 text (empty until done)
		public string text
		{
			get
			{
				if (!m_IsDone)
					return string.Empty;
				if (m_Text == null)
				{
					using (StreamReader l_Reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
						m_Text = l_Reader.ReadToEnd();
				}
				return m_Text;
			}
		}

		// no sound is decoded: a clip named after the URL's file
		public AudioClip GetAudioClip(bool _ThreeD, bool _Stream, AudioType _AudioType)
		{
			string l_Name = m_Url ?? string.Empty;
			int l_Query = l_Name.IndexOfAny(new char[] { '?', '#' });
			if (l_Query >= 0)
				l_Name = l_Name.Substring(0, l_Query);
			l_Name = Path.GetFileNameWithoutExtension(l_Name.TrimEnd('/'));
			return new AudioClip(l_Name, 0f);
		}

		// URL-encodes the text, spaces as '+'
		public static string EscapeURL(string _Text)
		{
			if (_Text == null)
				return null;
			return Uri.EscapeDataString(_Text).Replace("%20", "+");
		}
	}
}

// Stand-in for UnityEngine.WWW and WWWForm: http(s) through HttpClient (which honours HTTP_PROXY), file:// and plain paths from disk. The request runs in the background; a coroutine waits on isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient s_Client = new HttpClient();
		private readonly Task m_Task;

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return m_Task.IsCompleted; } }

		public WWW(string aUrl) : this(aUrl, (WWWForm)null) { }

		public WWW(string aUrl, WWWForm aForm)
		{
			url = aUrl;
			m_Task = Task.Run(() => Fetch(aForm));
		}

		private async Task Fetch(WWWForm aForm)
		{
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpResponseMessage lResponse = aForm == null
						? await s_Client.GetAsync(url)
						: await s_Client.PostAsync(url, new FormUrlEncodedContent(aForm.m_Fields));
					bytes = await lResponse.Content.ReadAsByteArrayAsync();
					if (!lResponse.IsSuccessStatusCode) error = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
				}
				else
				{
					string lPath = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
					bytes = File.ReadAllBytes(lPath);
				}
			}
			catch (Exception lException)
			{
				error = lException.Message;
			}
		}

		public static string EscapeURL(string aText) { return Uri.EscapeDataString(aText).Replace("%20", "+"); }
		public static string UnEscapeURL(string aText) { return Uri.UnescapeDataString(aText.Replace("+", " ")); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string aName, string aValue) { m_Fields.Add(new KeyValuePair<string, string>(aName, aValue)); }
	}
}

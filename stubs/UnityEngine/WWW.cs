// Stands in for Unity's WWW and WWWForm: real HTTP, done at once in the constructor so runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public sealed class WWW
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		public byte[] bytes { get; private set; } = new byte[0];
		// null after a 2xx answer, else the status or why there was no answer.
		public string error { get; private set; }

		public WWW(string url) : this(url, null)
		{
		}

		// A form is POSTed as application/x-www-form-urlencoded, UTF-8.
		public WWW(string url, WWWForm form)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url.Contains("://") ? url : "http://" + url);
				if (form != null)
					request.Content = new FormUrlEncodedContent(form.m_Fields);
				using (HttpResponseMessage response = s_Client.Send(request))
				{
					MemoryStream body = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(body);
					bytes = body.ToArray();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
		}

		// The body as UTF-8, without a byte order mark.
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
	}
}

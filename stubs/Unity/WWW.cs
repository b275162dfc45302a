// Plain stand-in for Unity's (UnityEngine 3.x) WWW and WWWForm: real HTTP through HttpClient. When the WWW_REDIRECT
// setting (or Player.WwwRedirect) names an address on this machine, every request goes there with its own path and
// query, and its original host as the Host header, so that local stand-ins can answer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task<byte[]> download;
		byte[] body = new byte[0];
		bool finished;
		public string error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) {
			Uri uri = new Uri(url);
			HttpRequestMessage request = new HttpRequestMessage(form != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (!string.IsNullOrEmpty(Player.WwwRedirect)) {
				request.RequestUri = new Uri(new Uri(Player.WwwRedirect), uri.PathAndQuery);
				request.Headers.Host = uri.Authority;
			}
			if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
			download = Send(request);
		}

		static async Task<byte[]> Send(HttpRequestMessage request) {
			using (HttpResponseMessage response = await client.SendAsync(request)) {
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		/// <summary>Waits for the answer (the loop resumes a coroutine that yielded this once it has come).</summary>
		internal bool WaitDone() {
			if (finished) return true;
			finished = true;
			try { body = download.GetAwaiter().GetResult(); }
			catch (Exception e) { error = e.Message; }
			return true;
		}

		public bool isDone { get { return download.IsCompleted; } }
		public string text { get { WaitDone(); return System.Text.Encoding.UTF8.GetString(body); } }
		public Texture2D texture { get { WaitDone(); return new Texture2D { name = "www texture" }; } }
	}
}

// Stand-in for UnityEngine (the engine): WWW and WWWForm, real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, int i) { fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString())); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> inFlight = new List<Task>();
		readonly Task task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] body = new byte[0];
		string failure;
		Texture downloaded;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
		public WWW(string url, byte[] postData) : this(url, Form(new ByteArrayContent(postData))) { }

		static HttpContent Form(HttpContent c)
		{
			c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			return c;
		}

		WWW(string url, HttpContent content)
		{
			task = Task.Run(async () => {
				try {
					var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
					using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token)) {
						body = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					failure = e.Message;
				}
			});
			lock (inFlight) inFlight.Add(task);
		}

		// The frame loop waits (up to 30 s of real time) for every request in flight, so runs are deterministic.
		internal static void WaitForAll()
		{
			Task[] all;
			lock (inFlight) { all = inFlight.ToArray(); inFlight.Clear(); }
			if (all.Length > 0) Task.WaitAny(Task.WhenAll(all), Task.Delay(30000));
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture texture
		{
			get {
				// The texture is a placeholder named "texture", made once from any successful
				// non-empty body; the image is never decoded, unlike Unity, which decodes the
				// downloaded image and allocates a new texture on each read.
				if (downloaded == null && isDone && failure == null && body.Length > 0) downloaded = new Texture { name = "texture" };
				return downloaded;
			}
		}
		public void Dispose() { if (!isDone) cancel.Cancel(); }
	}
}

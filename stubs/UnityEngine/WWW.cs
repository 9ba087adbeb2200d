// Stand-in for UnityEngine's WWW and WWWForm (real HTTP GET/POST with System.Net.Http on a background task).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm()
		{
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}
	}

	// A coroutine that yields it resumes once isDone is true.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private readonly object sync = new object();
		private volatile bool done;
		private byte[] data;
		private string errorText;
		private Texture2D madeTexture;

		// A GET request.
		public WWW(string url)
			: this(url, (WWWForm)null)
		{
		}

		// A POST of the form's fields, url-encoded.
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpRequestMessage request;
			try
			{
				request = new HttpRequestMessage(form == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, new Uri(url, UriKind.Absolute));
				if (form != null)
				{
					request.Content = new FormUrlEncodedContent(form.fields);
				}
			}
			catch (Exception e)
			{
				Finish(null, e.Message);
				return;
			}
			System.Threading.Tasks.Task.Run(() => Send(request));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return done; }
		}

		// Null on success; the failure, or the status line of a non-2xx answer.
		public string error
		{
			get { return done ? errorText : null; }
		}

		public string text
		{
			get { return done ? ImageHeader.DecodeText(data) : null; }
		}

		// A texture the size the PNG or JPEG header gives; the same one on every read.
		public Texture2D texture
		{
			get
			{
				if (!done)
				{
					return null;
				}
				lock (sync)
				{
					if (madeTexture == null)
					{
						madeTexture = ImageHeader.MakeTexture(data);
					}
					return madeTexture;
				}
			}
		}

		private async System.Threading.Tasks.Task Send(HttpRequestMessage request)
		{
			try
			{
				using (request)
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					string failure = null;
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					Finish(body, failure);
				}
			}
			catch (Exception e)
			{
				Finish(null, e.Message);
			}
		}

		private void Finish(byte[] body, string failure)
		{
			data = body ?? new byte[0];
			errorText = failure;
			done = true;
		}
	}
}

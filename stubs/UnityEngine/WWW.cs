// Stand-in for Unity's WWW: an HTTP GET started on construction, polled by coroutines through isDone.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>
		/// A fixed 5-second timeout, which Unity's WWW does not have.
		/// </summary>
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		private volatile bool done;
		private volatile string body = "";
		private volatile string err;

		public WWW(string url)
		{
			Task.Run(() => Fetch(url));
		}

		private async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					string text = await response.Content.ReadAsStringAsync();
					if (response.IsSuccessStatusCode)
					{
						body = text;
					}
					else
					{
						err = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? err : null; }
		}

		public string data
		{
			get { return done ? body : ""; }
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}

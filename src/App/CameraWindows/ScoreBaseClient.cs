using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Common;

namespace App.CameraWindows {
	/// <summary>
	/// Transport to the high-score server: each request is one HTTP POST of the message bytes to
	/// the server URL, and the reply body holds the answer's bytes. The server URL is a setting
	/// (GetServerUrl) that points at this machine.
	/// </summary>
	public class ScoreBaseClient {
		#region Private Variables

		/// <summary>
		/// Environment variable holding the score server URL, e.g. http://127.0.0.1:2991/.
		/// </summary>
		public const string ServerUrlVariable = "SOLITAIRE_SCORE_SERVER";

		private const string DefaultServerUrl = "http://127.0.0.1/";
		private const int TimeoutSecs = 15;

		private static readonly HttpClient http = new HttpClient() { Timeout = TimeSpan.FromSeconds(TimeoutSecs) };

		private string serverUrl = null;
		private string cipherName = null;

		#endregion

		/// <summary>
		/// port is used when url names none. cipherName names the message set the client speaks;
		/// message bodies travel as they are.
		/// </summary>
		public ScoreBaseClient(string url, int port, string cipherName) {
			this.cipherName = cipherName;
			try {
				Uri uri = new Uri(url);
				UriBuilder builder = new UriBuilder(uri);
				if (uri.IsDefaultPort) {
					builder.Port = port;
				}
				serverUrl = builder.Uri.ToString();
			}
			catch (Exception ex) {
				Log.A(ex, "Score server url: " + url);
				serverUrl = null;
			}
		}

		/// <summary>
		/// The score server setting: the environment variable, or this machine on the default
		/// port.
		/// </summary>
		public static string GetServerUrl() {
			string url = Environment.GetEnvironmentVariable(ServerUrlVariable);
			return StringUtil.HasText(url) ? url : DefaultServerUrl;
		}

		/// <summary>
		/// Posts the request and returns the reply body; null when there is no server, no answer or
		/// an HTTP error.
		/// </summary>
		public byte[] SendRequest(byte[] request) {
			if (serverUrl == null) {
				Log.e("No score server url.");
				return null;
			}
			if (request == null || request.Length == 0) {
				Log.e("No request data.");
				return null;
			}
			try {
				using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, serverUrl)) {
					message.Content = new ByteArrayContent(request);
					message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
					using (HttpResponseMessage response = http.Send(message)) {
						if (!response.IsSuccessStatusCode) {
							Log.e(string.Format("{0} request to {1} failed: {2}.", cipherName, serverUrl, (int)response.StatusCode));
							return null;
						}
						return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					}
				}
			}
			catch (Exception ex) {
				Log.e(string.Format("{0} request to {1} failed: {2}", cipherName, serverUrl, ex.Message));
				return null;
			}
		}
	}
}

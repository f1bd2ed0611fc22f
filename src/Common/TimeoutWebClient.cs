/*
 * A WebClient that sets a fixed timeout in milliseconds on each request it creates in
 * GetWebRequest; the default is 30 seconds.
 */
using System;
using System.Net;

namespace Common {
	public class TimeoutWebClient : WebClient {

		private int timeoutMs;

		public int GetTimeoutMs() {
			return timeoutMs;
		}

		public void SetTimeoutMs(int value) {
			timeoutMs = value;
		}

		/// <summary>
		/// The conversion truncates: 2.5 seconds gives 2500 ms.
		/// </summary>
		public TimeoutWebClient(double seconds = 30) {
			SetTimeoutMs((int)(seconds * 1000));
		}

		protected override WebRequest GetWebRequest(Uri address) {
			WebRequest request = base.GetWebRequest(address);
			request.Timeout = GetTimeoutMs();
			return request;
		}
	}
}

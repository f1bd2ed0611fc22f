/*
 * Downloads one URL at a time into a byte array, with an optional size cap and a timeout, on top
 * of WebClient. StartDownload resets the public status flags, arms a one-shot timer and starts the
 * asynchronous request. The timer callback and the WebClient completion event both lead into
 * FinishedDownloading, and its isFinished guard lets only the first of them set the outcome.
 * Callers poll GetState or HasCompleted2, then read the result through GetData2, GetDataAsText2 or
 * GetLines. Shutdown sets isExiting; after that, new downloads are refused and late results are
 * dropped.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace Common {
	public class DataDownloader : WebClient {
		/// <summary>
		/// GetState can return every value here except Unknown.
		/// </summary>
		public enum DownloadState {
			Cancelled = -2,
			Exiting = -4,
			Completed = 2,
			Unknown = -1,
			Failed = -3,
			Idle = 0,
			Downloading = 1
		}

		private Timer timeoutTimer = null;
		/// <summary>
		/// Upper limit in bytes for a successful result; 0 or less turns the check off.
		/// </summary>
		private int maxBytes = 0;
		/// <summary>
		/// When false, errorMessage gets a fixed text instead of the exception's message, while the
		/// full error is still passed to Log.e.
		/// </summary>
		private bool showErrorDetails = true;
		private byte[] data = null;
		private Log.CallSite callSite = null;
		public string label = null;
		/// <summary>
		/// GetState reads isExiting, isFinished, isDownloading, wasCancelled and hadError in that
		/// order of priority.
		/// </summary>
		public bool isDownloading = false;
		public bool isFinished = false;
		public bool wasCancelled = false;
		public bool hadError = false;
		public string errorMessage = null;
		public bool isExiting = false;

		/// <summary>
		/// A CallSite is created only when trackTime is set. It takes name when StringUtil.a
		/// accepts it and "DD" otherwise.
		/// </summary>
		public DataDownloader(int maxSize = 0, bool detailedErrors = true, string name = null, bool trackTime = false) {
			maxBytes = maxSize;
			showErrorDetails = detailedErrors;
			label = name;
			if (trackTime)
				callSite = new Log.CallSite(StringUtil.a(name) ? name : "DD");
			Startup.A();
			// The handler is attached once per instance, so reusing the instance for later
			// downloads keeps a single subscription.
			DownloadDataCompleted += new DownloadDataCompletedEventHandler(OnDownloadDataCompleted);
		}

		~DataDownloader() {
			Shutdown();
		}

		public bool StartDownload(string url, int timeoutSeconds) {
			if (isExiting) {
				Log.e("We are exiting.");
				return false;
			}
			if (url == null) {
				Log.B(null);
				return false;
			}

			if (!url.StartsWith("http://") && !url.StartsWith("https://")) {
				Log.e("Bad url: " + url);
				return false;
			}

			try {
				isFinished = false;
				wasCancelled = false;
				hadError = false;
				errorMessage = null;
				data = null;
				// A period of -1 makes the timer fire once: with timeoutSeconds 30, OnTimeout runs
				// once after 30000 ms.
				timeoutTimer = new Timer(OnTimeout, null, timeoutSeconds * 1000, -1);
				// Set before DownloadDataAsync so that GetState reports Downloading while the
				// request runs.
				isDownloading = true;
				DownloadDataAsync(new Uri(url));
				return true;
			} catch (Exception ex) {
				Log.A(ex, null);
				// Disables the timer armed above so it cannot fire for a request that never
				// started.
				Finish(true);
				return false;
			}
		}

		/// <summary>
		/// Cancelling makes the completion handler arrive with Cancelled set. Finish has already
		/// run by then, so it is ignored; the timeout itself marks the download as cancelled.
		/// </summary>
		private void OnTimeout(object state) {
			// Cleared first, so Finish (reached through FinishedDownloading) finds no timer and
			// skips Change on the timer running this callback.
			timeoutTimer = null;
			if (isFinished)
				return;
			CancelAsync();
			FinishedDownloading(null, true, null);
		}

		private void Finish(bool stopTimer = true) {
			isFinished = true;
			isDownloading = false;
			if (!stopTimer || timeoutTimer == null)
				return;
			// A due time and period of -1 both disable the timer.
			timeoutTimer.Change(-1, -1);
			timeoutTimer = null;
		}


		private void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e) {
			try {
				// e.Result is read only when the request neither failed nor was cancelled, because
				// WebClient's event args throw on Result in those cases. Any exception raised here
				// is reported as an error.
				FinishedDownloading(e.Cancelled || e.Error != null ? null : e.Result, e.Cancelled, e.Error);
			} catch (Exception ex) {
				FinishedDownloading(null, false, ex);
			}
		}

		/// <summary>
		/// Records the outcome once per download; the isFinished check drops whichever of timeout
		/// and completion arrives second. Checks run in this order: cancelled, error, failure text,
		/// size cap, empty result. data is set only when all of them pass.
		/// </summary>
		private void FinishedDownloading(byte[] result, bool cancelled, Exception error, string failure = null) {
			if (isExiting)
				return;
			if (isFinished)
				return;
			Finish();

			// callSite.a() runs only for the first outcome, and then the CallSite is dropped, so
			// later downloads on this instance are not tracked.
			if (callSite != null) {
				callSite.a();
				callSite = null;
			}

			if (cancelled) {
				Log.d("Download was cancelled.");
				wasCancelled = true;
				return;
			}

			if (error != null) {
				hadError = true;
				if (!showErrorDetails) {
					Log.e("Error during download: " + error.ToString());
					errorMessage = "No response received.";
					return;
				}
				if (StringUtil.a(error.Message)) {
					Log.e("Error during download: " + error.Message);
					errorMessage = error.Message;
					return;
				}
				Log.e("Unspecified error during download: " + error.ToString());
				errorMessage = "An error occurred while downloading.";
				return;
			}

			if (failure != null) {
				hadError = true;
				if (showErrorDetails) {
					Log.e("Error during download: " + failure);
					errorMessage = failure;
				} else {
					Log.e("Error during download: " + failure);
					errorMessage = "No response received.";
				}
				return;
			}
			// Example: with maxBytes 1000, a 1500-byte result fails with "Too much data
			// downloaded." and data stays null.
			if (maxBytes > 0 && result.Length > maxBytes) {
				Log.e("Too much data downloaded (" + result.Length.ToString() + " > " + maxBytes.ToString() + ").");
				hadError = true;
				errorMessage = "Too much data downloaded.";
				return;
			}
			if (result == null || result.Length == 0) {
				Log.e("No data received.");
				hadError = true;
				errorMessage = "No data received.";
				return;
			}
			data = result;
		}

		/// <summary>
		/// Example: isFinished and hadError set with wasCancelled clear gives Failed; neither
		/// isFinished nor isDownloading set gives Idle.
		/// </summary>
		public DownloadState GetState() {
			if (isExiting)
				return DownloadState.Exiting;
			if (isFinished || isDownloading) {
				if (!isFinished)
					return DownloadState.Downloading;
				if (wasCancelled)
					return DownloadState.Cancelled;
				if (hadError)
					return DownloadState.Failed;
				return DownloadState.Completed;
			}
			return DownloadState.Idle;
		}

		/// <summary>
		/// Also returns true when exiting or idle, so a polling loop ends even if no download was
		/// ever started.
		/// </summary>
		public bool HasCompleted2() {
			if (isExiting) {
				Log.d("HasCompleted() called when exiting.");
				return true;
			}
			if (!isFinished && !isDownloading) {
				Log.e("Not doing anything.");
				return true;
			}
			return isFinished;
		}

		/// <summary>
		/// Returns null while downloading and after any cancelled or failed download, because data
		/// is only assigned on success.
		/// </summary>
		public byte[] GetData2() {
			if (isDownloading) {
				Log.e("GetData() called when downloading.");
				return null;
			}
			if (data == null) {
				Log.e("No data");
				return null;
			}
			return data;
		}

		public string GetDataAsText2() {
			if (isDownloading) {
				Log.e("GetDataAsText() called when downloading.");
				return null;
			}
			if (data == null) {
				Log.e("No data");
				return null;
			}
			try {
				// Always decodes as UTF-8; no encoding from the response is consulted.
				string s = Encoding.UTF8.GetString(data);
				if (s == null) {
					Log.e("Could not convert data to text.");
					return null;
				}
				return s;
			} catch (Exception ex) {
				Log.e("Data conversion problem:");
				Log.A(ex, null);
				return null;
			}
		}

		public string[] GetLines() {
			string s = GetDataAsText2();
			if (StringUtil.A(s))
				return null;
			try {
				// "\r\n" comes before "\r" so that a CRLF counts as one break. With
				// StringSplitOptions.None, "a\r\nb\n" gives "a", "b" and a trailing empty string.
				return s.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
			} catch (Exception ex) {
				Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// Does not cancel a request in flight. It only makes StartDownload refuse,
		/// FinishedDownloading ignore results and GetState report Exiting.
		/// </summary>
		public void Shutdown() {
			isExiting = true;
		}
	}
}

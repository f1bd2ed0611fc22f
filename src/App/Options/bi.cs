using Common;
using Tutorials;

namespace App.Options {
	/// <summary>
	/// The game's shared resources: the per-user module options and the link maker for player
	/// photos shown online.
	/// </summary>
	public class bi {
		/// <summary>
		/// How dates are written in the scores and statistics.
		/// </summary>
		public enum DateFormat : sbyte {
			DayMonthYear = 0,
			MonthDayYear = 1
		}

		/// <summary>
		/// Options of the shared modules, saved with the user's options.
		/// </summary>
		public class Options {
			public DateFormat DateFormat;
			public CacheKey OptionsSubScreenId;

			public Options() {
				OptionsSubScreenId = CacheKey.Default;
			}

			/// <summary>
			/// Month-first dates for the countries that write them so, day-first elsewhere.
			/// </summary>
			public Options(string country) : this() {
				DateFormat = (StringUtil.A(country, "US") || StringUtil.A(country, "PH") || StringUtil.A(country, "CA")) ? DateFormat.MonthDayYear : DateFormat.DayMonthYear;
			}
		}

		/// <summary>
		/// Turns the file name of a player photo into the address it is shown from online.
		/// </summary>
		public class PhotoLinks {
			private readonly string baseLink;

			public PhotoLinks(string baseLink) {
				this.baseLink = baseLink;
			}

			/// <summary>
			/// Null when there is no file name or no online address.
			/// </summary>
			public string ConvertPathToOnlineLink(string path) {
				if (StringUtil.A(path) || StringUtil.A(baseLink)) {
					return null;
				}
				return baseLink.TrimEnd('/') + "/" + System.Uri.EscapeDataString(System.IO.Path.GetFileName(path));
			}
		}

		private readonly GameContext context;

		/// <summary>
		/// Null: the game has no online photo service.
		/// </summary>
		public PhotoLinks Photos;

		public bi(GameContext context) {
			this.context = context;
			Log.B(context != null, "No program.");
		}
	}
}

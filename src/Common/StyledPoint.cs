using System;
using System.Collections.Generic;

namespace Common {
	/// <summary>
	/// One candle of a price chart: its time, open/high/low/close, volume and indicator band.
	/// </summary>
	public class StyledPoint {
		/// <summary>
		/// The band drawn over the candles: middle line with upper and lower bounds.
		/// </summary>
		public class IndicatorSet {
			public decimal Middle;
			public decimal Upper;
			public decimal Lower;
		}

		public DateTime Time;
		public decimal Open;
		public decimal High;
		public decimal Low;
		public decimal Close;
		public decimal Volume;
		public IndicatorSet Indicators;

		/// <summary>
		/// The time and the four prices, each price in format fmt.
		/// </summary>
		public string Format(string fmt) {
			return Time.ToString("g") + " O:" + Open.ToString(fmt) + " H:" + High.ToString(fmt)
				+ " L:" + Low.ToString(fmt) + " C:" + Close.ToString(fmt);
		}
	}

	public class StyledPointSequence {
		public List<StyledPoint> Points = new List<StyledPoint>();
	}
}

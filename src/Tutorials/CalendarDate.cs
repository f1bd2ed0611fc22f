using System;
using System.Runtime.InteropServices;

namespace Tutorials {
	/// <summary>
	/// A local calendar day, 6 bytes in Pack=1 records (int year, sbyte month, sbyte day). All
	/// zero means no date.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CalendarDate {
		public int Year;
		public sbyte Month;
		public sbyte Day;

		public CalendarDate(int year, int month, int day) {
			Year = year;
			Month = (sbyte)month;
			Day = (sbyte)day;
		}

		private CalendarDate(DateTime date) : this(date.Year, date.Month, date.Day) {
		}

		/// <summary>
		/// Today, local time.
		/// </summary>
		public static CalendarDate FromNow() {
			return new CalendarDate(DateTime.Now);
		}

		public static CalendarDate G() => FromNow();
		public static CalendarDate f() => FromNow();

		/// <summary>
		/// True for a real date with a year of at least minYear; the empty date passes only when
		/// allowEmpty.
		/// </summary>
		public bool IsValid(int minYear, bool allowEmpty) {
			if (Year == 0 && Month == 0 && Day == 0)
				return allowEmpty;
			if (Year < minYear || Year < 1 || Year > 9999)
				return false;
			if (Month < 1 || Month > 12)
				return false;
			return Day >= 1 && Day <= DateTime.DaysInMonth(Year, Month);
		}

		public bool A(int minYear, bool allowEmpty) => IsValid(minYear, allowEmpty);

		/// <summary>
		/// The date days later (earlier when negative). An invalid date is returned unchanged.
		/// </summary>
		public CalendarDate AddDays(int days) {
			if (!IsValid(1, false)) {
				Common.Log.e("Cannot add days to invalid date " + ToString());
				return this;
			}
			return new CalendarDate(new DateTime(Year, Month, Day).AddDays(days));
		}

		public CalendarDate a(int days) => AddDays(days);

		public CalendarDate OneDayLocalPast() {
			return AddDays(-1);
		}

		public bool IsSameDay(CalendarDate other) {
			return Year == other.Year && Month == other.Month && Day == other.Day;
		}

		public bool A(CalendarDate other) => IsSameDay(other);

		/// <summary>
		/// The date as the number yyyymmdd, as it travels in score packets.
		/// </summary>
		public uint ToPacked() {
			return (uint)(Year * 10000 + Month * 100 + Day);
		}

		public uint B() => ToPacked();

		public void FromPacked(uint packed) {
			Year = (int)(packed / 10000);
			Month = (sbyte)(packed / 100 % 100);
			Day = (sbyte)(packed % 100);
		}

		public void A(uint packed) => FromPacked(packed);

		private int CompareTo(CalendarDate other) {
			if (Year != other.Year)
				return Year.CompareTo(other.Year);
			if (Month != other.Month)
				return Month.CompareTo(other.Month);
			return Day.CompareTo(other.Day);
		}

		public static bool operator ==(CalendarDate d1, CalendarDate d2) {
			return d1.IsSameDay(d2);
		}

		public static bool operator !=(CalendarDate d1, CalendarDate d2) {
			return !d1.IsSameDay(d2);
		}

		public static bool operator <(CalendarDate d1, CalendarDate d2) {
			return d1.CompareTo(d2) < 0;
		}

		public static bool operator >(CalendarDate d1, CalendarDate d2) {
			return d1.CompareTo(d2) > 0;
		}

		public static bool operator <=(CalendarDate d1, CalendarDate d2) {
			return d1.CompareTo(d2) <= 0;
		}

		public static bool operator >=(CalendarDate d1, CalendarDate d2) {
			return d1.CompareTo(d2) >= 0;
		}

		public override bool Equals(object obj) {
			return obj is CalendarDate && IsSameDay((CalendarDate)obj);
		}

		public override int GetHashCode() {
			return Year * 512 + Month * 32 + Day;
		}

		public override string ToString() {
			return Year.ToString("0000") + "-" + Month.ToString("00") + "-" + Day.ToString("00");
		}
	}
}

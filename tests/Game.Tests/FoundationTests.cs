using System.Runtime.InteropServices;
using Common;
using Engine;
using Tutorials;
using Xunit;

namespace Game.Tests {
	public class FoundationTests {
		[Fact]
		public void CalendarDatePacksToSixBytesRoundTripsAndCompares() {
			Assert.Equal(6, Marshal.SizeOf<CalendarDate>());
			CalendarDate leap = new CalendarDate(2024, 3, 1);
			CalendarDate back = new CalendarDate();
			back.A(leap.B());
			Assert.True(back == leap);
			CalendarDate before = leap.OneDayLocalPast();
			Assert.Equal(new CalendarDate(2024, 2, 29), before);
			Assert.True(before < leap && leap > before && before != leap);
			Assert.Equal(new CalendarDate(2025, 1, 1), new CalendarDate(2024, 12, 31).a(1));
			Assert.True(new CalendarDate(2023, 12, 31) < new CalendarDate(2024, 1, 1));
			Assert.False(new CalendarDate(2023, 2, 29).IsValid(0, false));
			Assert.True(new CalendarDate().IsValid(2000, true));
			Assert.False(new CalendarDate().IsValid(2000, false));
		}

		[Fact]
		public void CacheKeyFromCodeRoundTripsThroughUInt() {
			Assert.Equal(4, Marshal.SizeOf<CacheKey>());
			CacheKey main = new CacheKey("MAIN");
			CacheKey back = (CacheKey)(uint)main;
			Assert.True(back == main);
			Assert.Equal("MAIN", back.ToString());
			Assert.True(main.a());
			Assert.False(CacheKey.Default.a());
			Assert.True(new CacheKey("Klondike Patience") == new CacheKey("Klondike Patience"));
			Assert.True(new CacheKey("Klondike Patience") != new CacheKey("Spider Patience"));
		}

		[Fact]
		public void DimensionHelpersGiveEdgesCentreAndCopy() {
			Dimension d = new Dimension(10, 20, 30, 40);
			Assert.Equal(40f, d.bav);
			Assert.Equal(60f, d.baw);
			Assert.Equal(25f, d.CentreX);
			Assert.Equal(40f, d.bax);
			Assert.Equal(15f, d.bay.baT);
			Dimension copy = new Dimension();
			copy.A(ref d);
			Assert.True(copy == d);
			copy.Clear();
			Assert.True(copy != d);
		}

		[Theory]
		[InlineData("ftp://example.org/file")]
		[InlineData("file:///etc/passwd")]
		[InlineData("example.org")]
		public void DataDownloaderRefusesNonHttpUrl(string url) {
			using (DataDownloader downloader = new DataDownloader()) {
				Assert.False(downloader.StartDownload(url, 5));
				Assert.False(downloader.isDownloading);
			}
		}
	}
}

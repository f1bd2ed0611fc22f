/*
 * Describes the running build's platform. It holds a fixed table of ten devices with display names
 * and one-letter codes, predicates that return constant values, asset path builders, a hybrid
 * form-factor setting and a version string read from the device-info plugin. FindDevice picks a
 * table row by testing the predicates, and GetPlatformCode and GetPlatformName read that row's
 * fields. The hybrid mode is the only mutable state. It changes only through SetHybridMode, which
 * stores a value only when IsHybridSupported returns true.
 */
using System;
using Plugin.DeviceInfo;

namespace Tutorials {
	public static class Platform2 {
		public static readonly string AssetsFolder = "Assets";
		/// <summary>
		/// Must equal the length of devices, because IsValidPlatform loops up to this count.
		/// </summary>
		public const int DeviceCount = 10;

		/// <summary>
		/// The declaration order doubles as the index into devices, so the devices[(int)kind]
		/// lookups in FindDevice need the table rows to stay in this order.
		/// </summary>
		private enum DeviceKind {
			Pc,
			WindowsStore,
			Xbox,
			Mac,
			MacAppStore,
			Linux,
			IPad,
			IPhone,
			Android,
			Kindle
		}

		private class DeviceEntry {
			public DeviceKind Kind;
			public string ShortName, DisplayName;
			/// <summary>
			/// Reported by GetPlatformCode and checked by IsValidPlatform. Codes are
			/// case-sensitive, so 'M' and 'm' are different devices.
			/// </summary>
			public char Code;

			public DeviceEntry(DeviceKind platform, string shortName, string name, char code) {
				Kind = platform;
				ShortName = shortName;
				DisplayName = name;
				Code = code;
			}

		}

		/// <summary>
		/// Rows follow DeviceKind order; for example, index 5 is Linux.
		/// </summary>
		private static readonly DeviceEntry[] devices = new DeviceEntry[10] {
			new DeviceEntry(DeviceKind.Pc, "PC", "Windows Desktop", 'W'),
			new DeviceEntry(DeviceKind.WindowsStore, "Windows Store", "Windows (Store Version)", 'R'),
			new DeviceEntry(DeviceKind.Xbox, "Xbox", "Xbox", 'X'),
			new DeviceEntry(DeviceKind.Mac, "Mac", "Mac", 'M'),
			new DeviceEntry(DeviceKind.MacAppStore, "Mac App Store", "Mac (App Store Version)", 'm'),
			new DeviceEntry(DeviceKind.Linux, "Linux", "Linux", 'L'),
			new DeviceEntry(DeviceKind.IPad, "iPad", "iPad", 'P'),
			new DeviceEntry(DeviceKind.IPhone, "iPhone", "iPhone", 'I'),
			new DeviceEntry(DeviceKind.Android, "Android", "Android", 'A'),
			new DeviceEntry(DeviceKind.Kindle, "Kindle", "Kindle", 'F')
		};

		/// <summary>
		/// The predicates from here on return fixed values, and FindDevice, GetPlatformCode and
		/// GetPlatformName are driven by them.
		/// </summary>
		public static bool IsMac() {
			return false;
		}

		public static bool IsPc() {
			return false;
		}

		public static bool IsLinux() {
			return true;
		}

		public static bool IsIPhone() {
			return false;
		}

		public static bool IsIPad() {
			return false;
		}

		public static bool IsAndroid() {
			return false;
		}

		public static bool IsKindle() {
			return false;
		}

		public static bool IsWindowsPhone() {
			return false;
		}

		public static bool IsWindowsStore() {
			return false;
		}

		public static bool IsXbox() {
			return false;
		}

		public static bool IsWindowsRuntime() {
			return false;
		}

		public static bool IsBrowser() {
			return false;
		}
		public static bool IsMacAppStore() {
			return false;
		}

		public static bool IsConsole() {
			return false;
		}

		public static bool IsTvPlatform() {
			return true;
		}

		public static bool IsTizen() {
			return false;
		}

		public static bool IsChromeOs() {
			return false;
		}

		public static bool IsTouchDevice() {
			return true;
		}

		public static bool IsWatch() {
			return false;
		}

		public static bool IsVirtualMachine() {
			return true;
		}

		public static bool IsEmulator() {
			return true;
		}

		public static bool IsSimulator() {
			return true;
		}

		public static bool IsHeadless() {
			return true;
		}

		public static bool IsSandboxed() {
			return false;
		}

		public static bool IsEditor() {
			return false;
		}

		public static string BuildAssetPath(string file) {
			return AssetsFolder + "/" + file;
		}

		/// <summary>
		/// The platform part goes through FileNameUtil.B before the pieces are joined with "/"
		/// under AssetsFolder.
		/// </summary>
		public static string BuildPlatformPath(string platform, string file) {
			return AssetsFolder + "/" + Common.FileNameUtil.B(platform) + "/" + file;
		}

		/// <summary>
		/// Because this returns false, SetHybridMode never stores a mode and hybridMode keeps its
		/// initial Detect.
		/// </summary>
		public static bool IsHybridSupported() {
			return false;
		}

		public enum HybridMode {
			Detect,
			Desktop,
			Phone,
			TabletLQ,
			TabletHD
		}

		private static HybridMode hybridMode = HybridMode.Detect;

		/// <summary>
		/// When support is off, a Detect request returns true without storing anything, since
		/// Detect is already the value in that case; any other mode returns false.
		/// </summary>
		public static bool SetHybridMode(HybridMode mode) {
			if (IsHybridSupported()) {
				hybridMode = mode;
				return true;
			}
			if (mode == HybridMode.Detect)
				return true;
			Common.Log.e("Hybrid mode is not available.");
			return false;
		}

		/// <summary>
		/// An explicit mode is returned as it stands. In Detect mode, each *Detected helper tested
		/// below first requires IsModeExplicit, which is false there, so the chain ends at Desktop.
		/// </summary>
		public static HybridMode DetectHybridMode() {
			if (!IsDetectMode()) {
				Common.Log.e("Hybrid mode is set to: " + hybridMode.ToString());
				return hybridMode;
			}
			if (IsTabletHDDetected())
				return HybridMode.TabletHD;
			if (IsTabletDetected())
				return HybridMode.TabletLQ;
			if (IsPhoneDetected())
				return HybridMode.Phone;
			if (IsMobileDetected()) {
				Common.Log.c(null);
				return HybridMode.Phone;
			}
			return HybridMode.Desktop;
		}

		public static bool IsModeExplicit() {
			return hybridMode != HybridMode.Detect;
		}

		public static HybridMode GetHybridMode() {
			return hybridMode;
		}

		public static void UseDetectMode() {
			SetHybridMode(HybridMode.Detect);
		}

		public static void UseDesktopMode() {
			SetHybridMode(HybridMode.Desktop);
		}

		public static void UsePhoneMode() {
			SetHybridMode(HybridMode.Phone);
		}

		public static void UseTabletLQMode() {
			SetHybridMode(HybridMode.TabletLQ);
		}

		public static void UseTabletHDMode() {
			SetHybridMode(HybridMode.TabletHD);
		}

		public static bool IsDetectMode() {
			return hybridMode == HybridMode.Detect;
		}

		public static bool IsDesktopSelected() {
			return hybridMode == HybridMode.Desktop;
		}

		public static bool IsPhoneSelected() {
			return hybridMode == HybridMode.Phone;
		}

		public static bool IsTabletSelected() {
			return hybridMode == HybridMode.TabletLQ || hybridMode == HybridMode.TabletHD;
		}

		public static bool IsTabletLQSelected() {
			return hybridMode == HybridMode.TabletLQ;
		}

		public static bool IsTabletHDSelected() {
			return hybridMode == HybridMode.TabletHD;
		}

		/// <summary>
		/// True in Detect mode or when Desktop was chosen.
		/// </summary>
		public static bool IsDesktopOrUnset() {
			return !IsModeExplicit() || IsDesktopSelected();
		}

		/// <summary>
		/// The *Detected helpers reflect only an explicitly chosen mode, never the hardware; in
		/// Detect mode all of them return false.
		/// </summary>
		public static bool IsMobileDetected() {
			return IsModeExplicit() && (IsPhoneSelected() || IsTabletSelected());
		}

		public static bool IsTabletHDDetected() {
			return IsModeExplicit() && IsTabletHDSelected();
		}

		public static bool IsTabletLQDetected() {
			return IsModeExplicit() && IsTabletLQSelected();
		}


		public static bool IsTabletDetected() {
			return IsModeExplicit() && IsTabletSelected();
		}

		public static bool IsPhoneDetected() {
			return IsModeExplicit() && IsPhoneSelected();
		}

		/// <summary>
		/// Mobile devices are tested first, then store, console and desktop builds, and Linux last.
		/// Each exclude flag skips its row, so a device falls through to the next matching
		/// predicate; for example, a Kindle with excludeKindle reaches the Android test. With the
		/// constants above, the search ends at the Linux row.
		/// </summary>
		private static DeviceEntry FindDevice(bool excludeStore = false, bool excludeXbox = false, bool excludeMacStore = false, bool excludeKindle = false) {
			if (IsIPhone())
				return devices[(int)DeviceKind.IPhone];
			if (IsIPad())
				return devices[(int)DeviceKind.IPad];
			if (IsKindle() && !excludeKindle)
				return devices[(int)DeviceKind.Kindle];
			if (IsAndroid())
				return devices[(int)DeviceKind.Android];
			if (IsWindowsStore() && !excludeStore)
				return devices[(int)DeviceKind.WindowsStore];
			if (IsXbox() && !excludeXbox)
				return devices[(int)DeviceKind.Xbox];
			if (IsPc())
				return devices[(int)DeviceKind.Pc];
			if (IsMacAppStore() && !excludeMacStore)
				return devices[(int)DeviceKind.MacAppStore];
			if (IsMac())
				return devices[(int)DeviceKind.Mac];
			if (IsLinux())
				return devices[(int)DeviceKind.Linux];
			Common.Log.e("Unknown device.");
			return null;
		}

		/// <summary>
		/// With the current predicates this returns 'L'. It returns '?' only when no predicate
		/// matches.
		/// </summary>
		public static char GetPlatformCode(bool excludeStore = false, bool excludeXbox = false, bool excludeMacStore = false, bool excludeKindle = false) {
			DeviceEntry device = FindDevice(excludeStore, excludeXbox, excludeMacStore, excludeKindle);
			if (device == null)
				return '?';
			return device.Code;
		}

		/// <summary>
		/// Returns "Unknown" when FindDevice finds no row.
		/// </summary>
		public static string GetPlatformName(bool excludeStore = false, bool excludeXbox = false, bool excludeMacStore = false, bool excludeKindle = false) {
			DeviceEntry device = FindDevice(excludeStore, excludeXbox, excludeMacStore, excludeKindle);
			if (device == null)
				return "Unknown";
			return device.DisplayName;
		}

		/// <summary>
		/// Compares the byte with each row's code by numeric value; for example, 76 matches 'L'.
		/// </summary>
		public static bool IsValidPlatform(byte code, bool logInvalid = false) {
			for (int index = 0; index < DeviceCount; index++) {
				if (code == devices[index].Code)
					return true;
			}
			if (logInvalid)
				Common.Log.e("Invalid platform: " + ((char)code).ToString());
			return false;
		}

		/// <summary>
		/// Joins Major, Minor and Build with underscores, so version 2.5.1 gives "2_5_1". Returns
		/// null when no device info is available or reading it throws.
		/// </summary>
		public static string GetVersionString() {
			try {
				if (CrossDeviceInfo.Current == null) {
					Common.Log.e("No device info.");
					return null;
				}
				Version version = CrossDeviceInfo.Current.VersionNumber;
				return version.Major.ToString() + "_" + version.Minor.ToString() + "_" + version.Build.ToString();
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}
	}
}

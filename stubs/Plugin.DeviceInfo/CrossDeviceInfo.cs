// Stand-in for the device-information plug-in (Plugin.DeviceInfo), which is not served on NuGet.
// Only the members the game reads; every answer comes from this machine (System.Environment).
using System;

namespace Plugin.DeviceInfo {
	/// <summary>
	/// Gives the one device-information object of this process.
	/// </summary>
	public static class CrossDeviceInfo {
		private static readonly DeviceInfo current = new DeviceInfo();

		public static DeviceInfo Current {
			get { return current; }
		}
	}
}

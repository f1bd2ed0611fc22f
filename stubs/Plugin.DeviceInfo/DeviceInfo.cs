// Stand-in for the device-information plug-in (Plugin.DeviceInfo), which is not served on NuGet.
// Only the members the game reads; every answer comes from this machine (System.Environment).
using System;
using System.Reflection;

namespace Plugin.DeviceInfo {
	public enum Platform {
		Unknown,
		Windows,
		macOS,
		Linux
	}

	public enum Idiom {
		Unknown,
		Desktop
	}

	/// <summary>
	/// Describes the running machine and program.
	/// </summary>
	public class DeviceInfo {
		/// <summary>
		/// Version of the running program, as its assembly states it ("1.0.0.0" when unset).
		/// </summary>
		public string AppVersion {
			get {
				Assembly assembly = Assembly.GetEntryAssembly();
				Version version = assembly == null ? null : assembly.GetName().Version;
				return version == null ? "1.0" : version.ToString(2);
			}
		}

		public string AppBuild {
			get {
				Assembly assembly = Assembly.GetEntryAssembly();
				Version version = assembly == null ? null : assembly.GetName().Version;
				return version == null ? "0" : version.Build.ToString();
			}
		}

		public Platform Platform {
			get {
				if (OperatingSystem.IsWindows()) {
					return Platform.Windows;
				}
				if (OperatingSystem.IsMacOS()) {
					return Platform.macOS;
				}
				if (OperatingSystem.IsLinux()) {
					return Platform.Linux;
				}
				return Platform.Unknown;
			}
		}

		public Idiom Idiom {
			get { return Idiom.Desktop; }
		}

		/// <summary>
		/// Operating system version as text.
		/// </summary>
		public string Version {
			get { return Environment.OSVersion.Version.ToString(); }
		}

		public Version VersionNumber {
			get { return Environment.OSVersion.Version; }
		}

		/// <summary>
		/// True: this is a real machine, not a simulator.
		/// </summary>
		public bool IsDevice {
			get { return true; }
		}
	}
}

namespace Solitaire.Core {
	/// <summary>
	/// How the battery is shown on mobile (UserOptionsManager.MiscOptions.BatteryShowType).
	/// With FullResult the HUD's timed helper is not updated.
	/// </summary>
	public enum BatteryForceOption : sbyte {
		Normal = 0,
		FullResult = 1
	}
}

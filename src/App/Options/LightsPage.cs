using App.Menus;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Lights page of the options manager (aem): the light system, its colour set, the ambient
	/// level of that system and the strength of the point light, applied to the table at once.
	/// </summary>
	public class LightsPage : LightsLayout
	{
		private co.bsr getLights;
		private co.bss applyLights;
		private cp.bsw back;

		public LightsPage(Context context, co.bsr getLights, co.bss applyLights, cp.bsw back)
			: base(context)
		{
			this.getLights = getLights;
			this.applyLights = applyLights;
			this.back = back;
		}

		/// <summary>Shown: the controls are set from the light options.</summary>
		public override void OnNotify(object data)
		{
			LightPresets.Options lights = getLights?.Invoke();
			if (lights == null) {
				Log.e("No light options.");
				return;
			}
			if (SystemValue != null) {
				SystemValue.SetStrings(2, new string[] { "Directional", "Point" });
				SystemValue.SetValue((sbyte)lights.System, OnSystemChanged, false);
			}
			if (ColourValue != null) {
				ColourValue.SetStrings(5, new string[] { "White", "Yellow", "Blue", "Red", "Custom" });
				ColourValue.SetValue((sbyte)lights.ColourSet, OnColourChanged, false);
			}
			if (AmbientSlider != null) {
				AmbientSlider.SetRange(0f, 1f, 0.1f, 0.05f);
				AmbientSlider.SetValue(lights.System == LightPresets.System.Point ? lights.PointAmbientLevel : lights.DirectionalAmbientLevel, false);
			}
			if (IntensitySlider != null) {
				IntensitySlider.SetRange(0.1f, 2f, 0.1f, 0.05f);
				IntensitySlider.SetValue(lights.PointIntensity, false);
			}
		}

		private void Apply(LightPresets.Options lights)
		{
			lights.Validate();
			applyLights?.Invoke();
		}

		private void OnSystemChanged(MenuItem item)
		{
			LightPresets.Options lights = getLights?.Invoke();
			if (lights == null) {
				return;
			}
			lights.System = (LightPresets.System)item.BG();
			Apply(lights);
			OnNotify(null);
		}

		private void OnColourChanged(MenuItem item)
		{
			LightPresets.Options lights = getLights?.Invoke();
			if (lights == null) {
				return;
			}
			lights.ColourSet = (LightPresets.ColourSet)item.BG();
			LightPresets.ApplyColourSet(lights.ColourSet, ref lights.MainColour);
			Apply(lights);
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			LightPresets.Options lights = getLights?.Invoke();
			if (lights != null && AmbientSlider != null && item == AmbientSlider) {
				if (lights.System == LightPresets.System.Point) {
					lights.PointAmbientLevel = AmbientSlider.GetValue();
				} else {
					lights.DirectionalAmbientLevel = AmbientSlider.GetValue();
				}
				Apply(lights);
			} else if (lights != null && IntensitySlider != null && item == IntensitySlider) {
				lights.PointIntensity = IntensitySlider.GetValue();
				Apply(lights);
			} else if (lights != null && item == DefaultsButton) {
				lights.ResetDefaults();
				Apply(lights);
				OnNotify(null);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				if (back == null || !back()) {
					Yd.A();
				}
			} else {
				return false;
			}
			return true;
		}
	}
}

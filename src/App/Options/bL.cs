using System;
using System.Collections.Generic;
using System.IO;
using App.Pictures;
using Common;
using Engine;
using Tutorials;

namespace App.Options {
	/// <summary>
	/// The table sets: the background pictures found in the sets folder, the one chosen for the
	/// desktop, phone and tablet, and the texture of the one in use.
	/// </summary>
	public class bL {
		public static readonly string SetsFolder = "Content/Solitaire/Sets";

		/// <summary>
		/// The sets chosen, saved with the player's options.
		/// </summary>
		public struct SetsOptions {
			public bool Setup;
			public sbyte CurSetDesktop;
			public sbyte WhichDesktop;
			public sbyte WhichMobile;
			public sbyte CurSetPhone;
			public sbyte CurSetTablet;
			public bool UsingCustomPhoto;
			public string ImageSearchPath;

			/// <summary>
			/// Makes loaded options usable: negative choices become the first set.
			/// </summary>
			public void a() {
				if (!Setup) {
					this = bL.A();
					return;
				}
				if (CurSetDesktop < 0) {
					CurSetDesktop = 0;
				}
				if (CurSetPhone < 0) {
					CurSetPhone = 0;
				}
				if (CurSetTablet < 0) {
					CurSetTablet = 0;
				}
			}
		}

		private readonly GameContext context;
		private ManagedTexture background;
		private sbyte quality;
		private ColourRGB light = new ColourRGB(1f, 1f, 1f);
		private float brightness = 1f;

		public SetsOptions aFR = A();
		/// <summary>
		/// The set pictures found, in name order.
		/// </summary>
		public List<string> aFq = new List<string>();

		public bL(GameContext context) {
			this.context = context;
			Log.B(context != null, "No program.");
			FindSets();
		}

		/// <summary>
		/// Number of sets the desktop can choose from.
		/// </summary>
		public int aFQ {
			get { return aFq.Count; }
		}

		/// <summary>
		/// The options of a player who has chosen nothing yet: the first set everywhere.
		/// </summary>
		public static SetsOptions A() {
			SetsOptions options = default(SetsOptions);
			options.Setup = true;
			return options;
		}

		/// <summary>
		/// Texture quality of the set pictures: 0 full size, above 0 half size.
		/// </summary>
		public void A(sbyte textureQuality) {
			quality = textureQuality;
		}

		/// <summary>
		/// Chooses the set of the phone or tablet in use and loads it.
		/// </summary>
		public void A(int index) {
			if (index < 0 || index >= aFq.Count) {
				Log.e("Bad set " + index + ".");
				return;
			}
			if (Platform2.IsTabletDetected()) {
				aFR.CurSetTablet = (sbyte)index;
			} else {
				aFR.CurSetPhone = (sbyte)index;
			}
			G();
		}

		/// <summary>
		/// Chooses the desktop set and loads it.
		/// </summary>
		public void a(int index) {
			if (index < 0 || index >= aFq.Count) {
				Log.e("Bad set " + index + ".");
				return;
			}
			aFR.CurSetDesktop = (sbyte)index;
			a();
		}

		/// <summary>
		/// Loads the desktop set's picture.
		/// </summary>
		public bool a() {
			return Load(aFR.CurSetDesktop);
		}

		/// <summary>
		/// Loads the set of the device in use (the desktop one on a desktop).
		/// </summary>
		public bool G() {
			if (Platform2.IsDesktopOrUnset()) {
				return background != null && background.HasTexture() ? true : a();
			}
			return Load(Platform2.IsTabletDetected() ? aFR.CurSetTablet : aFR.CurSetPhone);
		}

		/// <summary>
		/// Draws the set's picture over the whole screen, lit by the light colour and brightness;
		/// nothing when none is loaded.
		/// </summary>
		public void Draw() {
			if (background == null || !background.HasTexture()) {
				return;
			}
			background.SetFullScreen();
			ColourRGBA tint = new ColourRGBA(light.R * brightness, light.G * brightness, light.B * brightness, 1f);
			background.DrawWithColour(in tint);
		}

		public void RenderBackground() => Draw();

		/// <summary>
		/// Colour of the light on the table.
		/// </summary>
		public void SetLight(ColourRGB colour) {
			light = colour;
		}

		/// <summary>
		/// Full brightness.
		/// </summary>
		public void TurnAllLightsOn() {
			brightness = 1f;
		}

		/// <summary>
		/// Half brightness, while something is shown over the table.
		/// </summary>
		public void DimLights() {
			brightness = 0.5f;
		}

		public void Release() {
			if (background != null) {
				background.Release();
				background = null;
			}
		}

		private void FindSets() {
			aFq.Clear();
			try {
				if (!Directory.Exists(SetsFolder)) {
					return;
				}
				foreach (string file in Directory.GetFiles(SetsFolder)) {
					if (ManagedTexture.IsImagePath(file, false)) {
						aFq.Add(file.Replace('\\', '/'));
					}
				}
			} catch (Exception ex) {
				Log.A(ex, SetsFolder);
			}
			aFq.Sort(StringComparer.Ordinal);
		}

		private bool Load(int index) {
			Release();
			if (aFq.Count == 0) {
				return true;
			}
			if (index < 0 || index >= aFq.Count) {
				index = 0;
			}
			background = new ManagedTexture(context);
			bool ok = quality > 0 ? background.DownscaleHalf(aFq[index], false, ManagedTexture.AlphaType.Default) : background.LoadTexture(aFq[index], false, ManagedTexture.AlphaType.Default);
			if (!ok) {
				Log.e("Could not load set <" + aFq[index] + ">.");
				Release();
			}
			return ok;
		}
	}
}

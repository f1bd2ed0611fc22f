/*
 * Edits the active camera of a CameraRig through pan, zoom and angle sliders. ApplyCamera fetches
 * the rig, resizes RenderBgPanel, rebuilds the current setting from two rig vectors and binds the
 * sliders. Slider events write back into rig.C(), and ClampCamera then pins Distance, Side and
 * From.Z before notifying the owner. Zoom is shown inverted, and the angle in degrees.
 */
using App.CameraWindows;
using App.Options;
using App.Pictures;
using Common;
using Engine;

namespace App.Menus
{
	public class PlayCameraPanel : AltCameraSettingsPage
	{
		private CameraEditorPanel.CameraProvider cameraProvider;

		private CameraEditorPanel.RefreshCallback refreshCallback;

		private bK.bsb drawBackground;

		private cp.bsu showsBackground;

		private cp.bsw backHandler;

		private CameraRig rig;

		/// <summary>
		/// Top of ZoomBox's range, set in SyncSliders; the same value inverts zoom in both
		/// directions.
		/// </summary>
		private float maxZoom;

		public PlayCameraPanel(WindowInput input, Context context, CameraEditorPanel.CameraProvider provider, CameraEditorPanel.RefreshCallback refresh, bK.bsb background, cp.bsu backgroundCheck, cp.bsw back) : base(input, context)
		{
			cameraProvider = provider;
			refreshCallback = refresh;
			drawBackground = background;
			showsBackground = backgroundCheck;
			backHandler = back;
		}

		public override void OnNotify(object data)
		{
			AltMainWindow = XPosBox.o();
			this.ApplyCamera();
		}

		private bool LoadCameras()
		{
			rig = null;
			if (cameraProvider == null)
			{
				Log.h(null);
				return false;
			}
			rig = cameraProvider();
			if (rig == null)
			{
				Log.e("No cameras.");
				return false;
			}
			return true;
		}

		public void ApplyCamera()
		{
			if (!this.LoadCameras())
			{
				return;
			}
			CameraRig.CameraSetting setting;
			if (RenderBgPanel != null && RenderBgPanel.l())
			{
				Engine.Dimension rect = RenderBgPanel.s();
				// Width and height become the Size from Screen.A, and X becomes baX minus half the
				// new width.
				Engine.Size size = Screen.A(new float?(rect.W), new float?(rect.H), null, null, true);
				rect.X = rect.baX - size.W / 2f;
				rect.W = size.W;
				rect.H = size.H;
				RenderBgPanel.a(ref rect);
			}
			setting = rig.C();
			// The setting is rebuilt from rig.aEd and rig.aEE before the sliders read it.
			setting.UpdateFromLookFromAndLookAtVectors(rig.aEd, rig.aEE);
			// The FOV and aspect controls get ae(); only the pan, zoom and angle sliders are
			// bound.
			AspectBox?.ae();
			FovBox?.ae();
			AspectDefaultButton?.ae();
			FovDefaultButton?.ae();
			this.SyncSliders(setting);
			if (showsBackground == null || !showsBackground())
			{
				Engine.Dimension backRect = BackPanel.s();
				RenderBgPanel.a(ref backRect);
				RenderBgPanel.ae();
			}
		}

		public void SyncSliders(CameraRig.CameraSetting setting)
		{
			XPosBox.A(-100f, 100f, 1f, 0.1f);
			XPosBox.A(setting.From.X, false);
			YPosBox.A(-100f, 100f, 1f, 0.1f);
			YPosBox.A(setting.From.Y, false);
			// Calls the provider again; a null provider or a null b() gives 1000.
			float? range = cameraProvider?.Invoke().b();
			maxZoom = (range.HasValue ? range.Value : 1000f);
			ZoomBox.A(20f, maxZoom, 0f, 0f);
			// Slider value is maxZoom minus length plus 20, so a closer camera shows a higher
			// value. Example: maxZoom 1000 and length 100 give 920, and OnWidgetEvent turns 920
			// back into 100.
			ZoomBox.A(maxZoom - setting.GetLength() + 20f, false);
			AngleBox.A(0f, 89f, 0f, 0f);
			// Radians to degrees: 0.5 rad shows as about 28.65.
			AngleBox.A(setting.GetAngle() * 57.29578f, false);
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			// Events arriving before a successful ApplyCamera are reported as not handled.
			if (rig == null)
			{
				return false;
			}
			if (item == XPosBox)
			{
				rig.C().From.X = XPosBox.J();
				this.ClampCamera();
			}
			else if (item == YPosBox)
			{
				rig.C().From.Y = YPosBox.J();
				this.ClampCamera();
			}
			else if (item == ZoomBox)
			{
				rig.C().SetLength(maxZoom - ZoomBox.J() + 20f);
				this.ClampCamera();
			}
			else if (item == AngleBox)
			{
				// Degrees back to radians: 45 becomes about 0.785.
				rig.C().SetAngle(AngleBox.J() * 0.017453292f);
				this.ClampCamera();
			}
			else if (item == CenterXPosButton)
			{
				// Centring skips ClampCamera, so the owner is not refreshed.
				rig.C().From.X = 0f;
				XPosBox?.A(0, true);
			}
			else if (item == CenterYPosButton)
			{
				rig.C().From.Y = 0f;
				YPosBox?.A(0, true);
			}
			else if (item == ControlsButton)
			{
				Yd.a("Controls During Play", "Drag Left Mouse Button: Pan\nDrag Right Mouse Button: Zoom & Angle\nMouse Wheel: Zoom");
			}
			else
			{
				if (item == null || item.o() == null || !item.o().A(item))
				{
					return false;
				}
				if (backHandler == null || !backHandler())
				{
					Yd.A();
				}
			}
			return true;
		}

		/// <summary>
		/// Runs after every slider edit: Distance is floored at 1e-5, Side and From.Z are forced to
		/// 0, and then the owner is refreshed.
		/// </summary>
		private void ClampCamera()
		{
			if (rig.C().Distance < 1E-05f)
			{
				rig.C().Distance = 1E-05f;
			}
			rig.C().Side = 0f;
			rig.C().From.Z = 0f;
			refreshCallback?.Invoke();
		}

		public override void Unload()
		{
		}

		public override void OnPageEvent(Message message)
		{
			// Same gating as CameraEditorPanel: only Message.Yc, RenderBgPanel present with M()
			// false, the predicate absent or true, and a draw delegate set.
			if (message != Message.Yc)
			{
				return;
			}
			if (RenderBgPanel == null || RenderBgPanel.M())
			{
				return;
			}
			if (showsBackground != null && !showsBackground())
			{
				return;
			}
			bK.bsb draw = drawBackground;
			if (draw == null)
			{
				return;
			}
			Engine.Dimension rect = ax.A(RenderBgPanel.x(), 10f);
			draw(ref rect, true);
		}

		public void GetAllowed(bool value, out bool allowed)
		{
			// Ignores value and always reports allowed.
			allowed = true;
		}

		/// <summary>
		/// Logs indices 0 through 11 of rig.aEe.Cams as C# assignment lines, in the same format as
		/// CameraEditorPanel.DumpCameras.
		/// </summary>
		public void DumpCameras()
		{
			if (rig == null)
			{
				return;
			}
			for (int index = 0; index < 12; index++)
			{
				CameraRig.CameraSetting setting = rig.aEe.Cams[index];
				Log.b("\tif (num < 0 || num == " + index.ToString() + ")");
				Log.b("\t{");
				Log.b("\t\tcs = co.Cams[" + index.ToString() + "];");
				Log.b("\t\tcs.From = new Vector3(" + setting.From.X.ToString("F5") + "f, " + setting.From.Y.ToString("F5") + "f, " + setting.From.Z.ToString("F5") + "f);");
				Log.b("\t\tcs.Side = " + setting.Side.ToString("F5") + "f; cs.Distance = " + setting.Distance.ToString("F5") + "f; cs.Height = " + setting.Height.ToString("F5") + "f;");
				Log.b("\t\tcs.FOV = " + setting.FOV.ToString("F1") + "f; cs.Aspect = " + setting.Aspect.ToString("F5") + "f;");
				Log.b("\t}");
			}
		}
	}
}

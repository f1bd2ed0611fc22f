/*
 * Edits the active camera of a CameraRig through a page of sliders and buttons. OnNotify records a
 * button rectangle and calls ApplyLayout. ApplyLayout fetches the rig from the provider delegate,
 * stacks the rows when linked is set, and binds every slider to the current CameraSetting through
 * SyncSliders. Slider callbacks write straight into that setting, so OnWidgetEvent mostly just
 * fires the refresh callback. Switching camera, restoring a preset or resetting a value rebinds
 * the sliders or pushes the new value back into them. Unload maps input commands to a camera
 * index, and OnPageEvent draws the background.
 */
using App.CameraWindows;
using App.Options;
using App.Pictures;
using Common;
using Engine;
using Tutorials;
using Ch = App.CameraWindows.OptionSlider;

namespace App.Menus
{
	public class CameraEditorPanel : CameraSettingsPage
	{
		/// <summary>
		/// LoadCameras calls this on every ApplyLayout, and the rig it returns replaces rig each
		/// time; a null provider or a null result stops the layout.
		/// </summary>
		private CameraEditorPanel.CameraProvider cameraProvider;

		/// <summary>
		/// Optional notification to the owner after an edit; it is always invoked with ?.Invoke, so
		/// null is allowed.
		/// </summary>
		private CameraEditorPanel.RefreshCallback refreshCallback;

		/// <summary>
		/// OnPageEvent invokes this with a rectangle derived from RenderBgPanel; nothing is drawn
		/// when it is null.
		/// </summary>
		private bK.bsb drawBackground;

		/// <summary>
		/// Optional predicate. When it is null or returns false, ApplyLayout moves RenderBgPanel
		/// onto BackPanel's rectangle; when it is present and returns false, OnPageEvent draws
		/// nothing.
		/// </summary>
		private cp.bsu showsBackground;

		/// <summary>
		/// Used when an unmatched item closes the page: a null handler or a false return falls
		/// through to Yd.A().
		/// </summary>
		private cp.bsw backHandler;

		/// <summary>
		/// Set only by LoadCameras, so it is null until the first ApplyLayout; OnWidgetEvent
		/// expects it to be non-null.
		/// </summary>
		private CameraRig rig;

		/// <summary>
		/// When true, ApplyLayout stacks the rows and SyncSliders binds SideBox; it starts false
		/// and changes only through SetLinked.
		/// </summary>
		private bool linked;

		private Dimension lookFromXRect;

		/// <summary>
		/// Its width sizes every side button in the linked layout.
		/// </summary>
		private Dimension centerButtonRect;

		public CameraEditorPanel(WindowInput input, Context context, CameraEditorPanel.CameraProvider provider, CameraEditorPanel.RefreshCallback refresh, bK.bsb background, cp.bsu backgroundCheck, cp.bsw back) : base(input, context)
		{
			cameraProvider = provider;
			refreshCallback = refresh;
			drawBackground = background;
			showsBackground = backgroundCheck;
			backHandler = back;
			linked = false;
		}

		public void SetLinked(bool value)
		{
			linked = value;
		}

		/// <summary>
		/// Takes CenterFromXButton's rectangle before ApplyLayout moves anything, so all side
		/// buttons get that width.
		/// </summary>
		public override void OnNotify(object data)
		{
			lookFromXRect = LookFromX.s();
			centerButtonRect = CenterFromXButton.s();
			MainWindow = LookFromX.o();
			this.ApplyLayout();
		}

		private bool LoadCameras()
		{
			// Clears rig first, so a failed load leaves no earlier rig behind; the method returns
			// true only with a non-null rig.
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

		/// <summary>
		/// A missing rig or setting aborts the method before any control is touched.
		/// </summary>
		public void ApplyLayout()
		{
			if (!this.LoadCameras())
			{
				return;
			}
			CameraRig.CameraSetting setting = rig.C();
			if (setting == null)
			{
				return;
			}
			// The selector gets 10 entries labelled by FormatCameraLabel and is then set to the
			// rig's current index.
			CurrentLabel.A(10, new WindowInput.bno(this.FormatCameraLabel));
			CurrentLabel.A(rig.aEe.Current, 0);
			if (linked && SideBox != null)
			{
				((MenuItem)SideBox).L();
				CenterSideButton.L();
				// Rows are 22 high, with 3 between rows and another 9 between groups. Example: a
				// label ending at Y=100 puts LookFromX at 110, Box at 135, LookFromZ at 160,
				// DistanceBox at 194, HeightBox at 219, SideBox at 244, FovBox at 278 and
				// AspectBox at 303.
				float rowHeight = 22f;
				float rowGap = 3f;
				float groupGap = 9f;
				float y;
				float inset = 1f;
				Dimension rect;
				Dimension boxRect = Box.s();
				// Side buttons start 5 to the right of Box's right edge.
				float buttonX = boxRect.X + boxRect.W + 5f;
				Dimension labelRect = CurrentLabel.s();
				y = labelRect.Y + labelRect.H + 10f;
				rect = LookFromX.s();
				rect.Y = y;
				rect.H = rowHeight;
				LookFromX.a(ref rect);
				rect.X = buttonX;
				rect.W = centerButtonRect.W;
				// The 1 inset at top and bottom gives buttons a height of 20, sitting inside the
				// 22 row.
				rect.Y = y + inset;
				rect.H = rowHeight - inset - inset;
				CenterFromXButton.a(ref rect);
				y += rowHeight + rowGap;
				rect = Box.s();
				rect.Y = y;
				rect.H = rowHeight;
				Box.a(ref rect);
				y += rowHeight + rowGap;
				rect = LookFromZ.s();
				rect.Y = y;
				rect.H = rowHeight;
				LookFromZ.a(ref rect);
				y += rowHeight + rowGap;
				y += groupGap;
				rect = DistanceBox.s();
				rect.Y = y;
				rect.H = rowHeight;
				DistanceBox.a(ref rect);
				y += rowHeight + rowGap;
				rect = HeightBox.s();
				rect.Y = y;
				rect.H = rowHeight;
				HeightBox.a(ref rect);
				y += rowHeight + rowGap;
				rect = SideBox.s();
				rect.Y = y;
				rect.H = rowHeight;
				// SideBox, FovBox and AspectBox copy Box's X and width, so the slider rows form
				// one column.
				rect.X = boxRect.X;
				rect.W = boxRect.W;
				SideBox.a(ref rect);
				rect.X = buttonX;
				rect.W = centerButtonRect.W;
				rect.Y = y + inset;
				rect.H = rowHeight - inset - inset;
				CenterSideButton.a(ref rect);
				y += rowHeight + rowGap;
				y += groupGap;
				rect = FovBox.s();
				rect.Y = y;
				rect.H = rowHeight;
				rect.X = boxRect.X;
				rect.W = boxRect.W;
				FovBox.a(ref rect);
				rect.X = buttonX;
				rect.W = centerButtonRect.W;
				rect.Y = y + inset;
				rect.H = rowHeight - inset - inset;
				FovDefaultButton.a(ref rect);
				y += rowHeight + rowGap;
				rect = AspectBox.s();
				rect.Y = y;
				rect.H = rowHeight;
				rect.X = boxRect.X;
				rect.W = boxRect.W;
				AspectBox.a(ref rect);
				rect.X = buttonX;
				rect.W = centerButtonRect.W;
				rect.Y = y + inset;
				rect.H = rowHeight - inset - inset;
				AspectDefaultButton.a(ref rect);
			}
			else
			{
				// When unlinked, the side controls get no position, and SyncSliders does not bind
				// SideBox either.
				if (SideBox != null)
				{
					SideBox.ae();
				}
				if (CenterSideButton != null)
				{
					CenterSideButton.ae();
				}
			}
			if (AspectDefaultButton != null)
			{
				AspectDefaultButton.ae();
			}
			if (FovDefaultButton != null)
			{
				FovDefaultButton.ae();
			}
			// Binding happens after the layout, so the slider callbacks capture the setting
			// fetched at the top of this method.
			this.SyncSliders(setting);
			if (showsBackground == null || !showsBackground())
			{
				Engine.Dimension dimension = BackPanel.s();
				RenderBgPanel.a(ref dimension);
				RenderBgPanel.ae();
			}
		}

		/// <summary>
		/// Each slider gets a four-number configuration, then its current value and a callback. The
		/// callback writes the slider value back into the matching field of the captured setting,
		/// so moving a slider edits the camera directly.
		/// </summary>
		public void SyncSliders(CameraRig.CameraSetting setting)
		{
			LookFromX.A(-100f, 100f, 1f, 0.01f);
			LookFromX.A(setting.From.X, (Ch box) => {
				setting.From.X = box.J();
			}, false);
			Box.A(-20f, 70f, 1f, 0.01f);
			Box.A(setting.From.Y, (Ch box) => {
				setting.From.Y = box.J();
			}, false);
			LookFromZ.A(-100f, 200f, 1f, 0.01f);
			LookFromZ.A(setting.From.Z, (Ch box) => {
				setting.From.Z = box.J();
			}, false);
			// SideBox is bound only in linked mode, matching the layout branch.
			if (linked && LookFromX != null && SideBox != null)
			{
				SideBox.A(-100f, 100f, 10f, 0.1f);
				SideBox.A(setting.Side, (Ch box) => {
					setting.Side = box.J();
				}, false);
			}
			DistanceBox.A(0.0001f, 100f, 1f, 0.1f);
			DistanceBox.A(setting.Distance, (Ch box) => {
				setting.Distance = box.J();
			}, false);
			HeightBox.A(10f, 300f, 1f, 0.1f);
			HeightBox.A(setting.Height, (Ch box) => {
				setting.Height = box.J();
			}, false);
			FovBox.A(30f, 120f, 1f, 0.1f);
			FovBox.A(setting.FOV, (Ch box) => {
				setting.FOV = box.J();
			}, false);
			AspectBox.A(0.3333f, 3f, 0.1f, 0.01f);
			AspectBox.A(setting.Aspect, (Ch box) => {
				setting.Aspect = box.J();
			}, false);
		}

		public void OnRefresh()
		{
		}

		/// <summary>
		/// Dispatches on the control's identity. Returns true when the item was handled here and
		/// false otherwise.
		/// </summary>
		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == CurrentLabel)
			{
				// The selector value is narrowed to short. ApplyLayout then reloads the rig and
				// rebinds every slider to the new camera before the owner is notified.
				rig.aEe.Current = (short)CurrentLabel.BF();
				this.ApplyLayout();
				refreshCallback?.Invoke();
			}
			else if (item == Box)
			{
				refreshCallback?.Invoke();
			}
			else if (item == LookFromZ)
			{
				refreshCallback?.Invoke();
			}
			else if (item == DistanceBox)
			{
				refreshCallback?.Invoke();
			}
			else if (item == HeightBox)
			{
				refreshCallback?.Invoke();
			}
			else if (item == FovBox)
			{
				refreshCallback?.Invoke();
			}
			else if (item == FovDefaultButton)
			{
				// The reset buttons write the fixed defaults (FOV 45, aspect 1.4) into the
				// setting, push them to the slider with true, then refresh.
				rig.C().FOV = 45f;
				FovBox.A(rig.C().FOV, true);
				refreshCallback?.Invoke();
			}
			else if (item == AspectBox)
			{
				refreshCallback?.Invoke();
			}
			else if (item == AspectDefaultButton)
			{
				rig.C().Aspect = 1.4f;
				AspectBox.A(rig.C().Aspect, true);
				refreshCallback?.Invoke();
			}
			else if (item == RestoreButton)
			{
				// Restores the current camera's preset, then rebinds the sliders to the restored
				// values.
				CameraPresets.ApplyCameraPreset(rig.aEe, rig.aEe.Current);
				refreshCallback?.Invoke();
				this.ApplyLayout();
			}
			else if (item == LookFromX)
			{
				refreshCallback?.Invoke();
			}
			else if (item == SideBox)
			{
				refreshCallback?.Invoke();
			}
			else if (item == CenterFromXButton)
			{
				// Centring zeroes the value in both the setting and the slider, but unlike the
				// reset buttons it does not call refreshCallback.
				rig.C().From.X = 0f;
				if (LookFromX != null)
				{
					LookFromX.A(0, true);
				}
			}
			else if (item == CenterSideButton)
			{
				rig.C().Side = 0f;
				if (SideBox != null)
				{
					SideBox.A(0, true);
				}
			}
			else
			{
				// An unmatched item counts only if its o() accepts it. backHandler then gets the
				// first chance to handle it, and Yd.A() runs otherwise.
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

		public override void Unload()
		{
			// Skipped on mobile. Each command for which Screen.A is true maps to an index from 0
			// to 9. Later checks overwrite earlier ones, so when several are true the last one
			// wins (OZ gives 9), and -1 means none.
			if (Platform2.IsMobileDetected())
			{
				return;
			}
			int num = -1;
			if (Screen.A(InputCommand.Oz))
			{
				num = 0;
			}
			if (Screen.A(InputCommand.oA))
			{
				num = 1;
			}
			if (Screen.A(InputCommand.oa))
			{
				num = 2;
			}
			if (Screen.A(InputCommand.oB))
			{
				num = 3;
			}
			if (Screen.A(InputCommand.ob))
			{
				num = 4;
			}
			if (Screen.A(InputCommand.oC))
			{
				num = 5;
			}
			if (Screen.A(InputCommand.oc))
			{
				num = 6;
			}
			if (Screen.A(InputCommand.oD))
			{
				num = 7;
			}
			if (Screen.A(InputCommand.od))
			{
				num = 8;
			}
			if (Screen.A(InputCommand.OZ))
			{
				num = 9;
			}
			if (num >= 0 && CurrentLabel != null)
			{
				// Passes 1 as the second argument, where ApplyLayout passes 0.
				CurrentLabel.A(num, 1);
			}
		}

		public override void OnPageEvent(Message message)
		{
			// Draws only on Message.Yc, with RenderBgPanel present and M() false, the predicate
			// absent or true, and a draw delegate set.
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
			// The delegate is copied to a local before the null test and the call.
			bK.bsb draw = drawBackground;
			if (draw == null)
			{
				return;
			}
			Engine.Dimension rect = ax.A(RenderBgPanel.x(), 10f);
			draw(ref rect, true);
		}

		/// <summary>
		/// Ignores value and always reports allowed.
		/// </summary>
		public void GetAllowed(bool value, out bool allowed)
		{
			allowed = true;
		}

		/// <summary>
		/// Maps indices 0 to 9 to the labels "1" to "10"; anything else, including -1, shows "-".
		/// Example: index 3 gives "4".
		/// </summary>
		private string FormatCameraLabel(int index, MenuItem item = null)
		{
			if (index < 0 || index >= 10)
			{
				return "-";
			}
			return (index + 1).ToString();
		}

		/// <summary>
		/// Logs indices 0 through 11 of rig.aEe.Cams as lines of C# statements assigning From,
		/// Side, Distance, Height, FOV and Aspect. Values use five decimals, except FOV with one.
		/// Does nothing before a rig is loaded.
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

		/// <summary>
		/// May return null, which ApplyLayout treats as having no cameras.
		/// </summary>
		public delegate CameraRig CameraProvider();

		public delegate void RefreshCallback();
	}
}

using System;
using Common;
using Microsoft.Xna.Framework;

namespace App.Options {
	/// <summary>
	/// The table camera: twelve editable views (Tutorials.CameraPresets fills their defaults), the
	/// one in use and the look-from and look-at points worked out from it. A view looks at its
	/// From point from Side across, Distance back and Height up.
	/// </summary>
	public class CameraRig {
		public const int CameraCount = 12;

		/// <summary>
		/// One camera view.
		/// </summary>
		public class CameraSetting {
			public Vector3 From;
			public float Side;
			public float Distance;
			public float Height;
			/// <summary>
			/// Vertical field of view in degrees.
			/// </summary>
			public float FOV = 30f;
			public float Aspect = 1.25f;

			public CameraSetting() {
			}

			public CameraSetting(CameraSetting other) {
				CopyFrom(other);
			}

			public void CopyFrom(CameraSetting other) {
				From = other.From;
				Side = other.Side;
				Distance = other.Distance;
				Height = other.Height;
				FOV = other.FOV;
				Aspect = other.Aspect;
			}

			public Vector3 GetLookAt() {
				return From;
			}

			public Vector3 GetLookFrom() {
				return From + new Vector3(Side, -Distance, Height);
			}

			public void UpdateFromLookFromAndLookAtVectors(Vector3 lookFrom, Vector3 lookAt) {
				From = lookAt;
				Side = lookFrom.X - lookAt.X;
				Distance = lookAt.Y - lookFrom.Y;
				Height = lookFrom.Z - lookAt.Z;
			}

			/// <summary>
			/// Distance from the camera to the point it looks at.
			/// </summary>
			public float GetLength() {
				return (float)Math.Sqrt(Side * Side + Distance * Distance + Height * Height);
			}

			/// <summary>
			/// Keeps the direction and moves the camera to the given distance from the point.
			/// </summary>
			public void SetLength(float length) {
				float current = GetLength();
				if (current < 1E-05f) {
					Height = length;
					return;
				}
				float scale = length / current;
				Side *= scale;
				Distance *= scale;
				Height *= scale;
			}

			/// <summary>
			/// Tilt from looking straight down, in radians.
			/// </summary>
			public float GetAngle() {
				return (float)Math.Atan2(Distance, Height);
			}

			/// <summary>
			/// Keeps the distance and tilts the camera to the given angle (radians).
			/// </summary>
			public void SetAngle(float angle) {
				float length = (float)Math.Sqrt(Distance * Distance + Height * Height);
				Distance = length * (float)Math.Sin(angle);
				Height = length * (float)Math.Cos(angle);
			}
		}

		/// <summary>
		/// The saved views and the one chosen.
		/// </summary>
		public class CameraOptions {
			public CameraSetting[] Cams = new CameraSetting[CameraCount];
			public short Current = 1;

			public CameraOptions() {
				for (int i = 0; i < CameraCount; i++) {
					Cams[i] = new CameraSetting();
				}
				Tutorials.CameraPresets.ApplyCameraPreset(this, -1);
			}

			public CameraOptions(CameraOptions other) : this() {
				A(other);
			}

			/// <summary>
			/// Copies the views and the choice of another set; missing views keep their preset.
			/// </summary>
			public void A(CameraOptions other) {
				if (other == null) {
					return;
				}
				Current = other.Current;
				for (int i = 0; i < CameraCount; i++) {
					if (other.Cams != null && i < other.Cams.Length && other.Cams[i] != null) {
						Cams[i].CopyFrom(other.Cams[i]);
					}
				}
			}
		}

		public CameraOptions aEe = new CameraOptions();
		/// <summary>
		/// Look-from point of the view in use.
		/// </summary>
		public Vector3 aEd;
		/// <summary>
		/// Look-at point of the view in use.
		/// </summary>
		public Vector3 aEE;
		/// <summary>
		/// A view shown instead of the chosen one (10 and 11 are the game's own views), or -1.
		/// </summary>
		private int overrideView = -1;

		public CameraRig() {
			Update();
		}

		public static bool A(CameraOptions opts, int startFrom) => Tutorials.CameraPresets.ApplyCameraPreset(opts, startFrom);

		/// <summary>
		/// The view in use.
		/// </summary>
		public CameraSetting C() {
			int index = overrideView >= 0 ? overrideView : aEe.Current;
			if (index < 0 || index >= CameraCount) {
				Log.e("Bad camera " + index + ".");
				index = 0;
			}
			return aEe.Cams[index];
		}

		/// <summary>
		/// Shows view 0 to 11 instead of the chosen one, or the chosen one again for -1.
		/// </summary>
		public void a(int view) {
			if (view >= CameraCount) {
				Log.e("Bad camera " + view + ".");
				view = -1;
			}
			overrideView = view;
			Update();
		}

		/// <summary>
		/// Works out the look-from and look-at points of the view in use.
		/// </summary>
		public void Update() {
			CameraSetting setting = C();
			aEd = setting.GetLookFrom();
			aEE = setting.GetLookAt();
		}

		/// <summary>
		/// The farthest the zoom slider may move the camera: twice the distance of the view in
		/// use, and at least 250.
		/// </summary>
		public float? b() {
			return Math.Max(C().GetLength() * 2f, 250f);
		}
	}
}

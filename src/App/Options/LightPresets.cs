/*
 * Defines lighting presets, a lighting system (directional or point) and a colour set. It also
 * defines an Options object holding the chosen values. Options gets its defaults on construction
 * and falls back to them on validation. ApplyColourSet turns a named colour set into MainColour,
 * leaving custom colours alone.
 */
using Engine;
using Common;

namespace App.Options
{
    public static class LightPresets
    {
        public enum System
        {
            Directional,
            Point
        }
        public enum ColourSet
        {
            White,
            Yellow,
            Blue,
            Red,
            Custom
        }
        public class Options
        {
            public System System;
            public ColourSet ColourSet;
            public ColourRGB MainColour;
            public float DirectionalAmbientLevel;
            public float PointAmbientLevel;
            public float PointIntensity;
            public float PointYPos;
            public float PointHeight;
            public Options()
            {
                this.ResetDefaults();
            }
            /// <summary>
            /// ColourSet is assigned before ApplyColourSet runs, so MainColour always matches the
            /// default Yellow set after a reset.
            /// </summary>
            public void ResetDefaults()
            {
                this.System = LightPresets.System.Point;
                this.ColourSet = LightPresets.ColourSet.Yellow;
                DirectionalAmbientLevel = 0.2f;
                PointAmbientLevel = 0.6f;
                PointIntensity = 1.2f;
                PointYPos = 00;
                PointHeight = 30;
                ApplyColourSet(this.ColourSet, ref this.MainColour);
            }
            /// <summary>
            /// Resets every field, not just the failing one, when MainColour.a(ref black) is true
            /// or PointIntensity is below 0.1.
            /// </summary>
            public void Validate()
            {
                ColourRGB black = Colour.Black;
                if (this.MainColour.a(ref black) || this.PointIntensity < 0.1f)
                {
                    Log.e("Light options are not ok.");
                    ResetDefaults();
                    return;
                }
            }
            public override string ToString()
            {
                return "Sys: " + System.ToString() + ", Col: " + ColourSet.ToString() + ", DA: " + DirectionalAmbientLevel.ToString() + ", PA: " + PointAmbientLevel.ToString() + ", PI: " + PointIntensity.ToString() + ", PY: " + PointYPos.ToString() + ", PH: " + PointHeight.ToString();
            }
        }
        /// <summary>
        /// Overwrites val for the named sets. Custom and unexpected values leave the caller's
        /// colour unchanged, and an unexpected value is also logged.
        /// </summary>
        public static void ApplyColourSet(ColourSet pick, ref ColourRGB val)
        {
            switch (pick)
            {
                case ColourSet.White:
                    val = global::Engine.Colour.White;
                    break;
                case ColourSet.Yellow:
                    val = (new ColourRGB(1f, 0.996f, 0.91f)).A(0.95f);
                    break;
                case ColourSet.Blue:
                    val = new ColourRGB(0.85f, 0.89f, 1.00f);
                    break;
                case ColourSet.Red:
                    val = new ColourRGB(1f, 0.92f, 0.9f);
                    break;
                case ColourSet.Custom:
                    break;
                default:
                    Log.e("Unexpected setting " + pick.ToString());
                    break;
            }

        }
    }
}

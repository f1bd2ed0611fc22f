/*
 * Writes fixed camera settings (from position, side, distance, height, field of view and aspect)
 * into the numbered slots of a CameraRig options object. A negative startFrom sets all twelve
 * slots, 0 through 11. A value from 0 to 11 sets only that slot, and any larger value changes
 * nothing. The method always returns true.
 */
using App.Options;

namespace Tutorials
{
    public static class CameraPresets
    {  
        /// <summary>
        /// Reads opts.Cams by index, so a negative startFrom needs at least 12 entries, and a
        /// single index needs that index to exist. For example, startFrom 3 touches only Cams[3],
        /// -1 touches Cams[0] through Cams[11], and 12 touches none.
        /// </summary>
        public static bool ApplyCameraPreset(CameraRig.CameraOptions opts, int startFrom)
        {
            // The test is the same as startFrom <= 0, and every block below follows this pattern:
            // run when the argument is negative or equals the block's own index.
            if (startFrom < 0 || startFrom == 0)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[0];

                // Slots 0, 5 and 11 share one shape: a From z of -100, a Distance of 0.0001 and a
                // Height above 200. The other slots use a positive Distance and smaller heights.
                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, -0.05981f, -100.00000f);
                // Every slot sets the From x and Side to 0, so no preset is offset sideways.
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(0.00010f);
                cs0.Height = (float)(215.16994f);
                // The field of view is 30 in every slot except 11, which also has the only aspect
                // below 1.
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.23040f);
            }
            
            if (startFrom < 0 || startFrom == 1)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[1];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 3.38411f, 12.14954f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(16.82251f);
                cs0.Height = (float)(100.23923f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.25997f);
            }
            
            if (startFrom < 0 || startFrom == 2)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[2];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 3.90467f, 6.36364f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(27.10287f);
                cs0.Height = (float)(100.79440f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.29980f);
            }
            
            if (startFrom < 0 || startFrom == 3)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[3];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 8.11026f, 11.78246f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(35.06892f);
                cs0.Height = (float)(85.51874f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.35040f);
            }
            
            if (startFrom < 0 || startFrom == 4)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[4];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 14.41869f, 14.95327f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(42.05613f);
                cs0.Height = (float)(66.91589f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.38498f);
            }
            
            if (startFrom < 0 || startFrom == 5)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[5];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 0.03869f, -100.00000f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(0.00010f);
                cs0.Height = (float)(207.25922f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.24897f);
            }
            
            if (startFrom < 0 || startFrom == 6)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[6];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, -5.19167f, -27.10281f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(34.57951f);
                cs0.Height = (float)(127.24423f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.28534f);
            }
            
            if (startFrom < 0 || startFrom == 7)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[7];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 6.37531f, 5.34909f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(39.63995f);
                cs0.Height = (float)(79.50245f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.40600f);
            }
            
            if (startFrom < 0 || startFrom == 8)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[8];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 8.57492f, 12.14954f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(38.31782f);
                cs0.Height = (float)(88.97268f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.27651f);
            }
            
            if (startFrom < 0 || startFrom == 9)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[9];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 2.16355f, -4.67290f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(58.87854f);
                cs0.Height = (float)(81.85175f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.38855f);
            }
            
            if (startFrom < 0 || startFrom == 10)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[10];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 9.00000f, 12.14954f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(38.31782f);
                cs0.Height = (float)(85.30841f);
                cs0.FOV = 30.00000f;
                cs0.Aspect = (float)(1.21000f);
            }
            
            if (startFrom < 0 || startFrom == 11)
            {
                CameraRig.CameraSetting cs0 = opts.Cams[11];

                cs0.From = new Microsoft.Xna.Framework.Vector3(0.0000f, 0.00000f, -100.00000f);
                cs0.Side = (float)(0.00f);
                cs0.Distance = (float)(0.00010f);
                cs0.Height = (float)(204.16672f);
                // The only preset that differs from 30 degrees; an aspect below 1 here makes this
                // view narrower than it is tall.
                cs0.FOV = 31.10000f;
                cs0.Aspect = (float)(0.98331f);
            }

            // There is no failure path, so callers cannot use this result to tell whether any slot
            // was set.
            return (true);
        }
    }
}

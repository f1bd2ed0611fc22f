/*
 * Holds a float width and height pair with the same mutators and half-extent getters as the
 * integer ISize, plus negation and per-component arithmetic against a scalar or another Size. The
 * operators return new values, while Set, CopyFrom, Reset and SetOne change the struct in place.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;

namespace Engine
{
    public struct Size
    {
        public float W;
        public float H;

        public Size( float value1, float value2 )
        {
            W = value1;
            H = value2;
        }

        public Size( float value )
        {
            W = value;
            H = value;
        }

        public Size( in Size v )
        {
            W = v.W;
            H = v.H;
        }

        public void CopyFrom( in Size v )
        {
            W = v.W;
            H = v.H;
        }

        public void Set( float value1, float value2 )
        {
            W = value1;
            H = value2;
        }

        public void Reset()
        {
            W = 0.0f;
            H = 0.0f;
        }

        public void SetOne()
        {
            W = 1.0f;
            H = 1.0f;
        }

        public bool IsSameAs( in Size s )
        {
            // Compares with exact float equality and no tolerance, so values reached by different
            // rounding paths can compare unequal.
            return W == s.W && H == s.H;
        }

        [JsonIgnore]
        public float HalfWidth
        {
            get
            {
                return W / 2.0f;
            }
        }

        [JsonIgnore]
        public float HalfHeight
        {
            get
            {
                return H / 2.0f;
            }
        }

        /// <summary>
        /// baT and bat just forward to HalfWidth and HalfHeight and, like them, are left out of
        /// JSON output.
        /// </summary>
        [JsonIgnore]
        public float baT => HalfWidth;

        [JsonIgnore]
        public float bat => HalfHeight;

        public static Size operator -( Size a )
        {
            return new Size( -a.W, -a.H );
        }

        public static Size operator +( Size a, float b )
        {
            return new Size( a.W + b, a.H + b );
        }

        public static Size operator -( Size a, float b )
        {
            return new Size( a.W - b, a.H - b );
        }

        public static Size operator *( Size a, float b )
        {
            return new Size( a.W * b, a.H * b );
        }

        /// <summary>
        /// Dividing by 0 follows float rules, giving infinity or NaN per component instead of
        /// throwing.
        /// </summary>
        public static Size operator /( Size a, float b )
        {
            return new Size( a.W / b, a.H / b );
        }

        public static Size operator +( Size a, Size b )
        {
            return new Size( a.W + b.W, a.H + b.H );
        }

        public static Size operator -( Size a, Size b )
        {
            return new Size( a.W - b.W, a.H - b.H );
        }

        /// <summary>
        /// Multiplies per component rather than forming an area, so (2, 3) * (4, 5) gives (8, 15).
        /// </summary>
        public static Size operator *( Size a, Size b )
        {
            return new Size( a.W * b.W, a.H * b.H );
        }

        public static Size operator /( Size a, Size b )
        {
            return new Size( a.W / b.W, a.H / b.H );
        }

        public override string ToString()
        {
            // F3 fixes three decimals, so (1.5, 2) prints as 1.500 x 2.000 in a culture whose
            // decimal separator is a period.
            return W.ToString( "F3" ) + " x " + H.ToString( "F3" );
        }
    }
}

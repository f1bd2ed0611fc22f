/*
 * Holds an integer width and height pair. It has mutators for in-place updates, exact equality,
 * half-extent getters that return floats, and scaling operators against an int or, per component,
 * against a Vector2.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;

namespace Engine
{
    public struct ISize
    {
        public int W;
        public int H;

        public ISize( int value1, int value2 )
        {
            W = value1;
            H = value2;
        }

        public ISize( int value )
        {
            W = value;
            H = value;
        }

        public ISize( in ISize v )
        {
            W = v.W;
            H = v.H;
        }

        public void CopyFrom( in ISize v )
        {
            W = v.W;
            H = v.H;
        }

        public void Set( int value1, int value2 )
        {
            W = value1;
            H = value2;
        }

        public void Reset()
        {
            W = 0;
            H = 0;
        }

        public void SetOne()
        {
            W = 1;
            H = 1;
        }

        public bool IsSameAs( in ISize s )
        {
            return W == s.W && H == s.H;
        }

        [JsonIgnore]
        public float HalfWidth
        {
            get
            {
                // Dividing by 2.0f keeps the fraction, so a width of 5 gives 2.5 rather than 2.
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

        public static ISize operator *( ISize a, int b )
        {
            return new ISize( a.W * b, a.H * b );
        }

        public static ISize operator /( ISize a, int b )
        {
            // Integer division truncates toward zero, so (7, -7) / 2 gives (3, -3), and a divisor
            // of zero throws DivideByZeroException.
            return new ISize( a.W / b, a.H / b );
        }

        /// <summary>
        /// This can be declared here because one operand is ISize; it multiplies X by W and Y by H,
        /// with each int widened to float.
        /// </summary>
        public static Vector2 operator *( Vector2 a, ISize b )
        {
            return new Vector2( a.X * b.W, a.Y * b.H );
        }

        public static Vector2 operator /( Vector2 a, ISize b )
        {
            return new Vector2( a.X / b.W, a.Y / b.H );
        }

        public override string ToString()
        {
            return W.ToString() + " x " + H.ToString();
        }
    }
}

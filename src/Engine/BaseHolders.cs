/*
 * Names closed ValueHolder types for primitive, colour and string values, each constructor
 * defaulting to that type's default (false, zero, a zeroed struct or null) so a holder can be
 * built with no argument; all reading and writing comes from the base.
 */
using System;
using Common;

namespace Engine {
	public class BoolHolder : ValueHolder<Boolean> {
		public BoolHolder (Boolean value = false) : base (value) { }
	}

	public class SByteHolder : ValueHolder<SByte> {
		public SByteHolder (SByte value = 0) : base (value) { }
	}
	
	public class ByteHolder : ValueHolder<Byte> {
		public ByteHolder (Byte value = 0) : base (value) { }
	}

	public class IntHolder : ValueHolder<Int32> {
		public IntHolder (Int32 value = 0) : base (value) { }
	}

	public class UIntHolder : ValueHolder<UInt32> {
		public UIntHolder (UInt32 value = 0) : base (value) { }
	}

	public class ShortHolder : ValueHolder<Int16> {
		public ShortHolder (Int16 value = 0) : base (value) { }
	}

	public class UShortHolder : ValueHolder<UInt16> {
		public UShortHolder (UInt16 value = 0) : base (value) { }
	}

	public class LongHolder : ValueHolder<Int64> {
		public LongHolder (Int64 value = 0) : base (value) { }
	}

	public class ULongHolder : ValueHolder<UInt64> {
		public ULongHolder (UInt64 value = 0) : base (value) { }
	}

	public class FloatHolder : ValueHolder<Single> {
		public FloatHolder (Single value = 0) : base (value) { }
	}

	public class DoubleHolder : ValueHolder<Double> {
		public DoubleHolder (Double value = 0) : base (value) { }
	}

	public class ColourRGBHolder : ValueHolder<ColourRGB> {
		/// <summary>
		/// A struct default parameter must be written as new T() or default, which gives the struct
		/// with every field zero.
		/// </summary>
		public ColourRGBHolder (ColourRGB value = new ColourRGB ()) : base (value) { }
	}

	public class ColourRGBAHolder : ValueHolder<ColourRGBA> {
		public ColourRGBAHolder (ColourRGBA value = new ColourRGBA ()) : base (value) { }
	}
	
	public class StringHolder : ValueHolder<String> {
		/// <summary>
		/// With the null default, the inherited ToString calls ToString on null and throws until a
		/// string is assigned.
		/// </summary>
		public StringHolder (String value = null) : base (value) { }
	}
}

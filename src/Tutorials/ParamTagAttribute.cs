using System;

namespace Tutorials {
	/// <summary>
	/// Marks a ref parameter that the method only reads (the decompiled form of "in").
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class ParamTagAttribute : Attribute {
	}
}

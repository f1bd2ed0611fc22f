using Engine;

namespace App.Options
{
	/// <summary>Rectangle helper of the camera pages.</summary>
	public static class ax
	{
		/// <summary>The rectangle shrunk by the margin on every side.</summary>
		public static Dimension A(Dimension area, float margin)
		{
			return new Dimension(area.X + margin, area.Y + margin, area.W - 2f * margin, area.H - 2f * margin);
		}
	}
}

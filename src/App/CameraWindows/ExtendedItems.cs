namespace App.CameraWindows
{
	using App.Pictures;
	using Engine;

	/// <summary>
	/// An item of the extended kind; it is shown like a plain item.
	/// </summary>
	public class ExtendedItem : MenuItem
	{
		public ExtendedItem(WindowInput input, string id, ButtonGroup group, string textureKey, string text, float x, float y, float width, float height) : base(input, id, group, MenuItem.MenuItemKind.Extended, textureKey, text, x, y, width, height)
		{
		}
	}

	/// <summary>
	/// A text entry: an edit box that keeps touch scrolling of its window off while editing.
	/// </summary>
	public class TextEntryPanel : MenuItem
	{
		public TextEntryPanel(WindowInput input, string id, ButtonGroup group, string textureKey, string text, float x, float y, float width, float height) : base(input, id, group, MenuItem.MenuItemKind.TextEntry, textureKey, text, x, y, width, height)
		{
		}

		public bool IsScrollLocked()
		{
			return this.EditActive;
		}

		internal override void DrawContent(Renderer.ItemState state)
		{
			this.DrawImageLayer();
			this.CF();
		}
	}

	/// <summary>
	/// A scrolling list of entries with its own scroll bar.
	/// </summary>
	public class ScrollingListPanel : MenuItem
	{
		public ScrollingListPanel(WindowInput input, string id, ButtonGroup group, string textureKey, string text, float x, float y, float width, float height) : base(input, id, group, MenuItem.MenuItemKind.ScrollingList, textureKey, text, x, y, width, height)
		{
		}

		/// <summary>True for the vertical axis (1) while the list scrolls.</summary>
		public bool HasScrollBar(sbyte axis)
		{
			return axis == 1 && this.Paging.HasScrollBar;
		}

		/// <summary>Screen bottom of the list.</summary>
		public float? GetContentBottom()
		{
			return this.Bounds.Y + this.Bounds.H;
		}

		internal override void DrawByKind(Renderer.ItemState state)
		{
			this.F(state);
		}

		internal override void DrawContent(Renderer.ItemState state)
		{
			this.DrawImageLayer();
			this.DrawListRows();
		}
	}
}

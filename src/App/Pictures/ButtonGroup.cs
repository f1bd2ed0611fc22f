namespace App.Pictures
{
	using System.Collections.Generic;
	using App.CameraWindows;
	using Common;

	/// <summary>
	/// An ordered set of items inside a window. Items are drawn and updated in list order, and
	/// hit-tested from the last to the first.
	/// </summary>
	public class ButtonGroup
	{
		public List<MenuItem> Items = new List<MenuItem>();
		public WindowInput Screen;
		public Window Owner;
		public string Text;
		private bool visible = true;

		public ButtonGroup(WindowInput input, Window owner)
		{
			this.Screen = input;
			this.Owner = owner;
		}

		public List<MenuItem> Yb => this.Items;

		public bool IsVisible()
		{
			return this.visible;
		}

		public void SetVisible(bool visible)
		{
			this.visible = visible;
		}

		public int GetItemCount()
		{
			return this.Items.Count;
		}

		public MenuItem GetFirstItem()
		{
			if (this.Items.Count == 0) return null;
			return this.Items[0];
		}
		public MenuItem h() => this.GetFirstItem();

		public MenuItem GetLastItem()
		{
			if (this.Items.Count == 0) return null;
			return this.Items[this.Items.Count - 1];
		}
		public MenuItem I() => this.GetLastItem();

		/// <summary>
		/// Metrics of the items of this group: the input's table for the current layout.
		/// </summary>
		public WindowInput.ItemMetrics G()
		{
			return this.Screen.CurrentMetrics();
		}

		/// <summary>
		/// Creates an item of a kind and adds it at the end; null if the window is missing.
		/// </summary>
		public MenuItem AddItem(string id, MenuItem.MenuItemKind kind, string textureKey, string text, float x, float y, float width, float height)
		{
			if (this.Screen == null || this.Owner == null)
			{
				Log.Error("No window for item " + id);
				return null;
			}
			MenuItem item;
			switch (kind)
			{
				case MenuItem.MenuItemKind.TextEntry:
					item = new TextEntryPanel(this.Screen, id, this, textureKey, text, x, y, width, height);
					break;
				case MenuItem.MenuItemKind.ScrollingList:
					item = new ScrollingListPanel(this.Screen, id, this, textureKey, text, x, y, width, height);
					break;
				case MenuItem.MenuItemKind.Extended:
					item = new ExtendedItem(this.Screen, id, this, textureKey, text, x, y, width, height);
					break;
				default:
					item = new MenuItem(this.Screen, id, this, kind, textureKey, text, x, y, width, height);
					break;
			}
			this.Items.Add(item);
			return item;
		}
		public MenuItem A(string id, MenuItem.MenuItemKind kind, string textureKey, string text, float x, float y, float width, float height) => this.AddItem(id, kind, textureKey, text, x, y, width, height);

		/// <summary>
		/// Creates a slider and adds it at the end.
		/// </summary>
		public OptionSlider AddSlider(string id, string textureKey, string text, float x, float y, float width, float height)
		{
			if (this.Screen == null || this.Owner == null)
			{
				Log.Error("No window for slider " + id);
				return null;
			}
			OptionSlider slider = new OptionSlider(this.Screen, id, this, textureKey, text, x, y, width, height);
			this.Items.Add(slider);
			return slider;
		}
		public OptionSlider A(string id, string textureKey, string text, float x, float y, float width, float height) => this.AddSlider(id, textureKey, text, x, y, width, height);

		/// <summary>
		/// Removes one item; its focus and hover are dropped first.
		/// </summary>
		public bool RemoveItem(MenuItem item)
		{
			if (item == null) return false;
			if (item.IsEngaged) item.Disengage();
			if (this.Owner != null)
			{
				if (this.Owner.IsFocusedButton(item)) this.Owner.ClearFocusedButton();
				if (this.Owner.HoverButton == item) this.Owner.ClearHoverButton();
				if (this.Owner.SelectedButton == item) this.Owner.ClearSelectedButton();
			}
			item.DisposeTextures();
			return this.Items.Remove(item);
		}
		public bool a(MenuItem item) => this.RemoveItem(item);

		public void Clear()
		{
			for (int i = this.Items.Count - 1; i >= 0; i--)
			{
				this.RemoveItem(this.Items[i]);
			}
		}

		public void SetText(string text)
		{
			this.Text = text;
		}

		public void RefreshText()
		{
			foreach (MenuItem item in this.Items)
			{
				item.RefreshText();
			}
		}

		/// <summary>
		/// Re-creates the items' own textures; false if any failed.
		/// </summary>
		public bool TexturesReady()
		{
			bool result = true;
			foreach (MenuItem item in this.Items)
			{
				if (!item.CreateTextures()) result = false;
			}
			return result;
		}

		public void Release()
		{
			foreach (MenuItem item in this.Items)
			{
				item.DisposeTextures();
			}
		}

		/// <summary>
		/// Recomputes the screen rectangles of all items from their window-relative ones.
		/// </summary>
		public void UpdatePositions()
		{
			foreach (MenuItem item in this.Items)
			{
				item.ApplyPosition();
			}
		}

		/// <summary>
		/// Runs the per-frame update of the items; true if any is animating.
		/// </summary>
		public bool UpdateInput()
		{
			if (!this.visible) return false;
			bool result = false;
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (this.Items[i].TryActivate()) result = true;
			}
			return result;
		}

		public void Draw()
		{
			if (!this.visible) return;
			for (int i = 0; i < this.Items.Count; i++)
			{
				this.Screen.DrawingItem = this.Items[i];
				this.Items[i].Update();
			}
			this.Screen.DrawingItem = null;
		}

		/// <summary>
		/// Draws what must be on top of every item, such as open drop-down lists.
		/// </summary>
		public void EndFrame()
		{
			if (!this.visible) return;
			for (int i = 0; i < this.Items.Count; i++)
			{
				this.Items[i].TryReleaseCheck();
			}
		}
	}
}

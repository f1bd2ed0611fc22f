namespace App.Pictures
{
	using System.Collections.Generic;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;

	/// <summary>
	/// The toolkit's painter. It holds the skin: named boxes (window background, title bar, button
	/// looks, check marks, scroll bars, panels) with one colour per item state, looked up by key or
	/// slot, and draws them as filled rectangles in layout units.
	/// </summary>
	public class Renderer
	{
		/// <summary>
		/// Draw state of an item; also the index of a skin colour.
		/// </summary>
		public enum ItemState
		{
			Normal = 0,
			Highlighted = 1,
			Pressed = 2,
			Disabled = 3,
			BKj = Normal,
			BKK = Highlighted,
			BKk = Pressed,
			BKL = Disabled
		}

		/// <summary>
		/// Skin parts of check boxes and titled panels.
		/// </summary>
		public enum ItemCheckState
		{
			BKU,
			BKu,
			Header,
			Body,
			Button,
			Checked = BKU,
			Unchecked = BKu
		}

		private class SkinEntry
		{
			public string Key;
			public ColourRGBA[] Colours;

			public SkinEntry(string key, ColourRGBA normal, ColourRGBA highlighted, ColourRGBA pressed, ColourRGBA disabled)
			{
				this.Key = key;
				this.Colours = new ColourRGBA[] { normal, highlighted, pressed, disabled };
			}
		}

		private WindowInput input;
		private List<SkinEntry> skins = new List<SkinEntry>();

		public Renderer(WindowInput input)
		{
			this.input = input;
			ColourRGBA button = new ColourRGBA(0.16f, 0.22f, 0.38f, 0.9f);
			ColourRGBA buttonHover = new ColourRGBA(0.27f, 0.38f, 0.62f, 0.95f);
			ColourRGBA buttonDown = new ColourRGBA(0.1f, 0.14f, 0.28f, 1f);
			ColourRGBA buttonOff = new ColourRGBA(0.2f, 0.2f, 0.22f, 0.6f);
			this.AddSkin("MWIN_TEXBUT_DEFAULT", button, buttonHover, buttonDown, buttonOff);
			this.AddSkin("MWIN_WINDOW", new ColourRGBA(0.04f, 0.05f, 0.1f, 0.85f), new ColourRGBA(0.04f, 0.05f, 0.1f, 0.85f), new ColourRGBA(0.04f, 0.05f, 0.1f, 0.85f), new ColourRGBA(0.04f, 0.05f, 0.1f, 0.5f));
			this.AddSkin("MWIN_TITLEBAR", new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.12f, 0.12f, 0.14f, 0.8f));
			this.AddSkin("MWIN_TITLEBUTTON", button, buttonHover, buttonDown, buttonOff);
			this.AddSkin("MWIN_TITLEBUTTON_LARGE", button, buttonHover, buttonDown, buttonOff);
			ColourRGBA track = new ColourRGBA(0.1f, 0.1f, 0.14f, 0.8f);
			ColourRGBA thumb = new ColourRGBA(0.45f, 0.5f, 0.65f, 0.95f);
			this.AddSkin("MWIN_HSCROLL", track, track, track, track);
			this.AddSkin("MWIN_HTHUMB", thumb, thumb, thumb, thumb);
			this.AddSkin("MWIN_VSCROLL", track, track, track, track);
			this.AddSkin("MWIN_VTHUMB", thumb, thumb, thumb, thumb);
			this.AddSkin("MWIN_CHECKED", new ColourRGBA(0.35f, 0.8f, 0.35f, 1f), new ColourRGBA(0.45f, 0.95f, 0.45f, 1f), new ColourRGBA(0.3f, 0.7f, 0.3f, 1f), new ColourRGBA(0.3f, 0.45f, 0.3f, 0.6f));
			this.AddSkin("MWIN_UNCHECKED", new ColourRGBA(0.1f, 0.1f, 0.12f, 1f), new ColourRGBA(0.2f, 0.2f, 0.25f, 1f), new ColourRGBA(0.08f, 0.08f, 0.1f, 1f), new ColourRGBA(0.15f, 0.15f, 0.15f, 0.6f));
			this.AddSkin("MWIN_HEADER", new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.1f, 0.16f, 0.33f, 0.95f), new ColourRGBA(0.12f, 0.12f, 0.14f, 0.8f));
			this.AddSkin("MWIN_BODY", new ColourRGBA(0.05f, 0.06f, 0.1f, 0.85f), new ColourRGBA(0.05f, 0.06f, 0.1f, 0.85f), new ColourRGBA(0.05f, 0.06f, 0.1f, 0.85f), new ColourRGBA(0.05f, 0.06f, 0.1f, 0.5f));
			this.AddSkin("MWIN_CORNERBUTTON", new ColourRGBA(0.5f, 0.15f, 0.15f, 0.9f), new ColourRGBA(0.75f, 0.2f, 0.2f, 1f), new ColourRGBA(0.4f, 0.1f, 0.1f, 1f), new ColourRGBA(0.3f, 0.2f, 0.2f, 0.6f));
			ColourRGBA panel = new ColourRGBA(0.08f, 0.1f, 0.2f, 0.8f);
			this.AddSkin("Back1", panel, panel, panel, panel);
			ColourRGBA panel3 = new ColourRGBA(0.02f, 0.03f, 0.06f, 0.85f);
			this.AddSkin("Back3", panel3, panel3, panel3, panel3);
			ColourRGBA black = new ColourRGBA(0f, 0f, 0f, 1f);
			this.AddSkin("Black", black, black, black, black);
		}

		private void AddSkin(string key, ColourRGBA normal, ColourRGBA highlighted, ColourRGBA pressed, ColourRGBA disabled)
		{
			this.skins.Add(new SkinEntry(key, normal, highlighted, pressed, disabled));
		}

		/// <summary>
		/// Index of the skin entry with this key; -1 for none ("MWIN_TEXBUT_NONE", empty or unknown).
		/// </summary>
		public int GetTextureIndex(string key)
		{
			if (string.IsNullOrEmpty(key)) return -1;
			for (int i = 0; i < this.skins.Count; i++)
			{
				if (this.skins[i].Key == key) return i;
			}
			return -1;
		}

		public int GetTextureIndex(TextureIds.TextureSlot slot)
		{
			return this.GetTextureIndex(this.GetTextureKey(slot));
		}

		public string GetTextureKey(TextureIds.TextureSlot slot)
		{
			switch (slot)
			{
				case TextureIds.TextureSlot.WindowBackground: return "MWIN_WINDOW";
				case TextureIds.TextureSlot.TitleBar: return "MWIN_TITLEBAR";
				case TextureIds.TextureSlot.TitleButton: return "MWIN_TITLEBUTTON";
				case TextureIds.TextureSlot.TitleButtonLarge: return "MWIN_TITLEBUTTON_LARGE";
				case TextureIds.TextureSlot.HorizontalTrack: return "MWIN_HSCROLL";
				case TextureIds.TextureSlot.HorizontalThumb: return "MWIN_HTHUMB";
				case TextureIds.TextureSlot.VerticalTrack: return "MWIN_VSCROLL";
				case TextureIds.TextureSlot.VerticalThumb: return "MWIN_VTHUMB";
			}
			return null;
		}

		/// <summary>
		/// Skin index of a check box or titled panel part.
		/// </summary>
		public int GetStyle(Renderer.ItemCheckState part)
		{
			switch (part)
			{
				case ItemCheckState.BKU: return this.GetTextureIndex("MWIN_CHECKED");
				case ItemCheckState.BKu: return this.GetTextureIndex("MWIN_UNCHECKED");
				case ItemCheckState.Header: return this.GetTextureIndex("MWIN_HEADER");
				case ItemCheckState.Body: return this.GetTextureIndex("MWIN_BODY");
				case ItemCheckState.Button: return this.GetTextureIndex("MWIN_CORNERBUTTON");
			}
			return -1;
		}
		public int a(Renderer.ItemCheckState part) => this.GetStyle(part);

		/// <summary>
		/// Draws skin entry id in a state over a rectangle in layout units; the tint multiplies the
		/// skin colour. An id below 0 draws nothing.
		/// </summary>
		public void DrawBox(int id, Renderer.ItemState state, float x, float y, float width, float height, ColourRGBA? tint)
		{
			if (id < 0 || id >= this.skins.Count) return;
			int index = (int)state;
			if (index < 0 || index > 3) index = 0;
			ColourRGBA colour = this.skins[id].Colours[index];
			if (tint.HasValue)
			{
				colour = new ColourRGBA(colour.R * tint.Value.R, colour.G * tint.Value.G, colour.B * tint.Value.B, colour.A * tint.Value.A);
			}
			this.input.FillRect(new Dimension(x, y, width, height), colour);
		}
		public void A(int id, Renderer.ItemState state, float x, float y, float width, float height, ColourRGBA? tint) => this.DrawBox(id, state, x, y, width, height, tint);
		public void A(int id, Renderer.ItemState state, Dimension rect, ColourRGBA? tint) => this.DrawBox(id, state, rect.X, rect.Y, rect.W, rect.H, tint);

		/// <summary>
		/// Draws a window part; Default draws as Normal and Collapsed as the disabled look.
		/// </summary>
		public void DrawTexture(int id, TextureIds.RenderArgs state, float x, float y, float width, float height, ColourRGBA? tint)
		{
			if (state == TextureIds.RenderArgs.Default) state = TextureIds.RenderArgs.Normal;
			this.DrawBox(id, (Renderer.ItemState)state, x, y, width, height, tint);
		}
		public void DrawTexture(int id, TextureIds.RenderArgs state, Dimension rect, ColourRGBA? tint) => this.DrawTexture(id, state, rect.X, rect.Y, rect.W, rect.H, tint);
	}

	/// <summary>
	/// Names of the window skin slots and draw states.
	/// </summary>
	public static class TextureIds
	{
		/// <summary>Window draw state; the value is the slot index of custom textures.</summary>
		public enum RenderArgs
		{
			Default = -1,
			Normal = 0,
			Highlighted = 1,
			Pressed = 2,
			Collapsed = 3
		}

		public enum TextureSlot
		{
			WindowBackground,
			TitleBar,
			TitleButton,
			TitleButtonLarge,
			HorizontalTrack,
			HorizontalThumb,
			VerticalTrack,
			VerticalThumb
		}
	}
}

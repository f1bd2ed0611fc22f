using System;
using System.IO;
using System.Linq;
using App.Pictures;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tutorials;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class RenderingTests {
		private readonly GameFixture fixture;

		public RenderingTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		[Fact]
		public void TgaFileLoadsAsATopDownRgbaTexture() {
			// 2x2, 32 bits, rows bottom-up, pixels BGRA: bottom row red, green; top row blue, white.
			byte[] tga = new byte[18 + 16];
			tga[2] = 2;
			tga[12] = 2;
			tga[14] = 2;
			tga[16] = 32;
			tga[17] = 8;
			byte[] pixels = { 0, 0, 255, 255, 0, 255, 0, 255, 255, 0, 0, 255, 255, 255, 255, 255 };
			pixels.CopyTo(tga, 18);
			string path = Path.Combine(fixture.DataFolder, "Small.tga");
			File.WriteAllBytes(path, tga);

			ManagedTexture texture = new ManagedTexture(fixture.Board);
			Assert.True(texture.LoadTexture(path, false, ManagedTexture.AlphaType.Default));
			Color[] data = new Color[4];
			texture.Texture.GetData(data);
			Assert.Equal(new[] { Color.Blue, Color.White, Color.Red, new Color(0, 255, 0) }, data);
			// Loading again into the same object frees the first texture.
			Texture2D first = texture.Texture;
			Assert.True(texture.LoadTexture(path, false, ManagedTexture.AlphaType.Default));
			Assert.True(first.IsDisposed);
			texture.Release();
		}

		[Fact]
		public void PictureSheetSavesAndLoadsTheNewBadge() {
			PictureSheet sheet = new PictureSheet(fixture.Board);
			Assert.True(sheet.LoadFromFile(null, "Content/Common/Misc/New.ttx", false));
			Assert.True(sheet.SaveToFile(fixture.DataFolder, "New", true));

			PictureSheet copy = new PictureSheet(fixture.Board);
			Assert.True(copy.LoadFromFile(fixture.DataFolder, "New", true));
			Assert.Equal(1, copy.GetSetCount());
			Assert.Equal(0.5f, copy.GetStage(copy.GetSet(0), 0).Alpha.ThrobSpeed);
			// The game's locator finds the sheet's picture in the title texture.
			Assert.True(copy.CreateGraphics());
			Assert.True(copy.GetTexture(0).Picture.HasTexture());
			copy.Release();
		}

		[Fact]
		public void FoundationStarsSpawnAndRetireOverTime() {
			ParticleSystem stars = new ParticleSystem(fixture.Board);
			fixture.Frames(1);
			float start = (float)fixture.Board.TotalAppTime;
			Vector3 position = Vector3.Zero;
			Vector3? size = null;
			stars.A(ref position, ref size);
			Assert.Equal(24, stars.GetParticles().Count(p => p.Age > -1f && p.Lifetime > 0f));

			Assert.Equal(1, stars.UpdateEmission(start + 0.1f, 0));
			Assert.Equal(0, stars.UpdateEmission(start + 5f, 0));
			Assert.All(stars.GetParticles(), p => Assert.Equal(-1f, p.Age));
			stars.Release(true);
		}

		[Fact]
		public void TextBoxWrapsAtSpacesAndNewLinesWithinItsWidth() {
			FontFace font = new FontFace(null, null);
			float width, height;
			int lines;
			bool truncated;
			LocalizedText text = new LocalizedText("one two three one two three\nseven");
			float box = font.MeasureWidth("one two three", false) + 1f;
			font.DrawTextBox(0f, 0f, box, 1000f, FontFace.Alignment.Left, FontFace.RenderAlign.Top, text, false, 0, null, out width, out height, out lines, out truncated);
			Assert.Equal(3, lines);
			Assert.InRange(width, 1f, box);
			Assert.Equal(3 * font.GetLineHeight(), height, 3);
			Assert.False(truncated);

			font.SetScale(2f, 2f);
			Assert.Equal(2 * font.MeasureWidth("one", false), font.MeasureWidth("one", true), 3);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using App.CameraWindows;
using App.Pictures;
using Common;
using Microsoft.Xna.Framework;
using Tutorials;
using Xunit;
using Window = App.Pictures.Window;

namespace Game.Tests {
	/// <summary>
	/// The window toolkit in the running program: a page registered with the program's context,
	/// opened by its state key, and driven by the input events the program sends.
	/// </summary>
	[Collection("Game")]
	public class ToolkitTests {
		private static readonly CacheKey TestState = new CacheKey("TEST");
		private readonly GameFixture fixture;
		private readonly WindowInput input;

		public ToolkitTests(GameFixture fixture) {
			this.fixture = fixture;
			input = fixture.Session.D(false);
		}

		/// <summary>
		/// Two buttons in a column beside a list of 30 lines; records what they report, and its
		/// window's back button goes back.
		/// </summary>
		private class TestPage : EventListener {
			public MenuItem Top, Bottom, List;
			public readonly List<MenuItem.ChangeRecord> Changes = new List<MenuItem.ChangeRecord>();
			public int Builds;

			public TestPage(Context context) : base(context) {
			}

			public override bool TryBuildDecks(WindowInput input) {
				Builds++;
				Window.WindowOptions options = new Window.WindowOptions { Width = 400, Height = 300, ShowTitleBar = true, ShowHideButton = true, FontKey = "Main", TextureKey = "MWIN_TEXBUT_DEFAULT", FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", HideButtonText = "Back" };
				Window window = Yd.AddCollection("Test").AddWindow("Main", ref options);
				ButtonGroup group = window.GetFirstGroup();
				Top = group.AddItem("Top", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Top", 20, 20, 150, 30);
				Bottom = group.AddItem("Bottom", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Bottom", 20, 70, 150, 30);
				List = group.AddItem("List", MenuItem.MenuItemKind.List, "MWIN_TEXBUT_DEFAULT", null, 200, 20, 180, 120);
				List.SetListSource(30, -1, (i, item) => "Line " + i);
				typeof(Window).GetMethod("SetStateHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { this });
				return true;
			}

			public override bool OnButtonClicked(MenuItem item, MenuItem.ChangeRecord change) {
				if (item != Top && item != Bottom && item != List) {
					Yd.A();
				} else {
					Changes.Add(change);
				}
				return true;
			}
		}

		private T Open<T>(T page) where T : EventListener {
			input.GetContext().Bind(TestState, page);
			input.OpenState(TestState, null);
			fixture.Frames(10);
			return page;
		}

		private void Send(Actor.StateKind kind, Vector2 layout, sbyte button = 0, bool down = false, InputCommand key = InputCommand.None, float wheel = 0f) {
			Vector2 one = Vector2.One;
			Actor.State state = new Actor.State { Kind = kind, Position = layout / fixture.Board.ToLayout(ref one), Count = button, Dashing = down, Target = key, Time = wheel };
			fixture.Session.A(ref state);
		}

		private void Point(MenuItem item, float rowFromTop = -1f) {
			Vector2 at = item.Bounds.Centre;
			if (rowFromTop >= 0f) {
				at.Y = item.Bounds.Y + rowFromTop;
			}
			Send(Actor.StateKind.Located, at);
		}

		private void Click(MenuItem item, float rowFromTop = -1f) {
			Point(item, rowFromTop);
			Send(Actor.StateKind.Bullet, input.Pointer, 0, true);
			Send(Actor.StateKind.Bullet, input.Pointer, 0, false);
			fixture.Frames(1);
		}

		private void Key(InputCommand key) {
			Send(Actor.StateKind.Kill, input.Pointer, key: key);
			Send(Actor.StateKind.Knockback, input.Pointer, key: key);
			fixture.Frames(10);
		}

		private void Pad(GamePadCursor.CursorEventKind kind) {
			fixture.Session.A(new GamePadCursor.CursorEvent(kind, GamePadCursor.PressState.Pressed));
			fixture.Frames(10);
		}

		[Fact]
		public void ClickOnAnItemReachesThePageWithItsChangeRecord() {
			TestPage page = Open(new TestPage(input.GetContext()));
			Click(page.Bottom);
			MenuItem.ChangeRecord change = Assert.Single(page.Changes);
			Assert.Same(page.Bottom, change.Bed);
			// Aligned left, an item sits left of where it sits centred.
			page.Top.AlignToParentLeft();
			float left = page.Top.Area.CentreX;
			page.Top.AlignToParentCenter();
			Assert.True(left < page.Top.Area.CentreX);
			Key(InputCommand.Back);
			Assert.Equal(App.Options.MainMenuScreen.StateMain, input.GetState());
		}

		[Fact]
		public void ArrowKeysAndThePadMoveTheFocusAndPressTheFocusedItem() {
			TestPage page = Open(new TestPage(input.GetContext()));
			Point(page.Top);
			Key(InputCommand.Down);
			Assert.True(page.Bottom.IsHovered());
			Assert.False(page.Top.IsHovered());
			Key(InputCommand.Confirm);
			Assert.Same(page.Bottom, Assert.Single(page.Changes).Bed);
			Pad(GamePadCursor.CursorEventKind.RightShoulderPressed);
			Assert.True(page.Top.IsHovered());
			Pad(GamePadCursor.CursorEventKind.APressed);
			Assert.Same(page.Top, page.Changes[1].Bed);
			Pad(GamePadCursor.CursorEventKind.BackPressed);
			Assert.Equal(App.Options.MainMenuScreen.StateMain, input.GetState());
		}

		[Fact]
		public void TheWheelScrollsAListAndAClickSelectsTheLineUnderThePointer() {
			TestPage page = Open(new TestPage(input.GetContext()));
			Point(page.List);
			Send(Actor.StateKind.Delay, input.Pointer, wheel: -3f);
			Click(page.List, 5f);
			Assert.Equal(3, page.List.GetSelectedIndex());
			MenuItem.ChangeRecord change = Assert.Single(page.Changes);
			Assert.Same(page.List, change.Bed);
			Assert.Equal(1, change.BeI);
			Key(InputCommand.Back);
		}

		[Fact]
		public void ANumberDialogTakesDigitsDeletesWithBackspaceAndConfirmsWithEnter() {
			Engine.StringHolder number = new Engine.StringHolder("7");
			List<WindowInput.DialogChoice> choices = new List<WindowInput.DialogChoice>();
			input.GetDefaultDesktop().A(null, "Deal number", number, choices.Add, 10, null, MenuItem.bld.BEQ);
			fixture.Frames(10);
			foreach (InputCommand key in new[] { InputCommand.Digit1, InputCommand.KeyA, InputCommand.Digit2, InputCommand.Delete, InputCommand.Digit5, InputCommand.Confirm }) {
				Key(key);
			}
			Assert.Equal(new[] { WindowInput.DialogChoice.Yes }, choices);
			Assert.Equal("715", number.Get());
			Assert.False(input.IsDialogOpen());
		}

		[DllImport("libSDL2-2.0.so.0")]
		private static extern System.IntPtr SDL_GetClipboardText();

		[Fact]
		public void TheLogWindowListsTheLogCopiesTheSelectedLinesAndClears() {
			// More lines than the panel shows, so every visible line is one line's pitch.
			for (int i = 0; i < 100; i++) {
				Log.Info("A line for the log window " + i);
			}
			// F12 opens the log window the page registry holds for its key.
			Key(InputCommand.LogWindow);
			LogWindow page = (LogWindow)input.GetContext().GetPage(App.Options.MainMenuScreen.StateDebug);
			Assert.Equal(App.Options.MainMenuScreen.StateDebug, input.GetState());
			ScrollingTextPanel panel = page.LogPanel;
			Assert.Contains("A line for the log window 99", panel.GetText());
			int first = panel.GetFirstVisibleLine();
			Point(panel);
			Send(Actor.StateKind.Delay, input.Pointer, wheel: -3f);
			Assert.True(panel.GetFirstVisibleLine() > first);
			float pitch = (panel.Bounds.H - 4f) / panel.GetVisibleLineCount();
			Point(panel, 2f + 1.5f * pitch);
			Send(Actor.StateKind.Bullet, input.Pointer, 0, true);
			Point(panel, 2f + 3.5f * pitch);
			Send(Actor.StateKind.Bullet, input.Pointer, 0, false);
			string[] selected = panel.GetLines().Skip(panel.GetFirstVisibleLine() + 1).Take(3).ToArray();
			Assert.Equal(selected, panel.GetSelectedLines());
			Click(page.CopySelectionButton);
			Assert.Equal(string.Join("\n", selected), Marshal.PtrToStringUTF8(SDL_GetClipboardText()));
			Click(page.ClearButton);
			Assert.Equal(0, panel.GetLineCount());
			// Short text shows from its first line, wherever it is scrolled to.
			panel.AddLines("one\ntwo\nthree");
			panel.ScrollToLine(2);
			Assert.Equal(0, panel.GetFirstVisibleLine());
			Key(InputCommand.Back);
			Assert.Equal(App.Options.MainMenuScreen.StateMain, input.GetState());
		}

		[Fact]
		public void EachOpeningBuildsThePageAnew() {
			TestPage page = Open(new TestPage(input.GetContext()));
			MenuItem first = page.Top;
			Key(InputCommand.Back);
			input.OpenState(TestState, null);
			fixture.Frames(10);
			Assert.Equal(3, page.Builds);
			Assert.NotSame(first, page.Top);
			Key(InputCommand.Back);
		}
	}
}

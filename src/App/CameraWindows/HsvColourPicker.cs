/*
 * Colour picker menu item that holds one HSV colour and edits it with three stacked sliders: hue
 * (0 to 359), saturation and value (0 to 1), each drawn over a 360 by 32 gradient texture. When a
 * slider moves, OnScrollbarEvent calls ReadScrollbars, which copies the slider values into hsv and
 * calls UpdatePixelBuffers. UpdatePixelBuffers repaints and uploads the gradients, writes the RGB
 * result into any bound colour target, and then either raises a change or invalidates. When a
 * colour is set from outside (SetColour, PullColourFromTarget, SetColourHolder), it is converted
 * to HSV, and SyncScrollbars pushes it to the sliders and repaints. Gradients only reach the
 * screen after CreateTextures has allocated the textures, sized the pixel buffers and filled the
 * hue table; DisposeTextures undoes this.
 */
using System;

using App.Pictures;
using Common;
using Tutorials;

namespace App.CameraWindows {
    public class HsvColourPicker : MenuItem {
        // Bitmap size is 360 wide, 32 tall
        private const int BitmapWidth = 360;
        private const int BitmapHeight = 32;

        /// <summary>
        /// Signature of the callback stored by SetColourWithCallback; it receives the picker
        /// itself, so the handler can read the new colour with GetColour.
        /// </summary>
        public delegate void ColourChangedHandler(HsvColourPicker p0);

        /// <summary>
        /// Null means nothing is invoked by RaiseColourChanged; each SetColourWithCallback call
        /// replaces the previous handler.
        /// </summary>
        private ColourChangedHandler colourChangedCallback;

        // Hue, saturation, value
        private Engine.ColourHSV hsv = new Engine.ColourHSV(180, 1, 1);
        /// <summary>
        /// Slot 0 is hue, 1 is saturation and 2 is value; the same index selects the matching entry
        /// in scrollbars and textures.
        /// </summary>
        private PixelBuffer[] pixelBuffers = new PixelBuffer[3];
        private OptionSlider[] scrollbars = new OptionSlider[3];
        /// <summary>
        /// Full-saturation, full-value RGB for each whole degree of hue. It is indexed both by hue
        /// degree and by bitmap column, which works because the bitmap is exactly 360 columns wide.
        /// </summary>
        private Engine.ColourRGB[] hueColours = new Engine.ColourRGB[360];
        // To produce the actual images for the hue, saturation and value
        private ManagedTexture[] textures = new ManagedTexture[3];

        public HsvColourPicker(
                WindowInput input,
                string name,
                ButtonGroup posType,
                string optionalSettingsFileSection,
                string optionalSettingsPath,
                float posX0,
                float posY0,
                float width,
                float height) : base(input, name, posType, MenuItemKind.ColourPicker, optionalSettingsFileSection, optionalSettingsPath, posX0, posY0, width, height) {
            // Bars start null so RebuildScrollbars creates all three. Each pixel buffer starts
            // with an empty array, so UpdatePixelBuffers skips it until CreateTextures sizes it.
            for (int idx = 0; idx < 3; ++idx) {
                this.scrollbars[idx] = null;
                this.pixelBuffers[idx] = new PixelBuffer();
            }

            // Defaults are applied before the bars are built, so the bars created below are then
            // read back into hsv by RebuildScrollbars.
            this.ResetToDefault();

            this.RebuildScrollbars();
        }

        public override void ResetToDefault() {
            // The defaults are hue 180 at half saturation and half value, which differ from the
            // field initializer's full saturation and value.
            Engine.ColourHSV defaults = new Engine.ColourHSV(180, 0.5f, 0.5f);
            this.hsv.CopyFrom(ref defaults);

            this.NeedsRefresh = true;

            if (this.Screen.IsReady()) {
                this.RebuildScrollbars();
                this.CreateTextures();
            }

            // RebuildScrollbars reads the old bar positions back into hsv, so when bars exist the
            // defaults are written again and pushed to the bars.
            if (this.scrollbars[0] != null) {
                this.hsv.CopyFrom(ref defaults);
                this.SyncScrollbars();
            }
        }

        internal override bool CreateTextures() {
            // Returns false if the base fails or any texture cannot be created; a failed slot is
            // set to null, while slots created before it are kept.
            if (!base.CreateTextures()) {
                return false;
            }

            for (int idx = 0; idx < 3; ++idx) {
                int bitmapWidth = HsvColourPicker.BitmapWidth;
                int bitmapHeight = HsvColourPicker.BitmapHeight;
                this.textures[idx] = new ManagedTexture(this.Graphics, null, false);
                if (!this.textures[idx].CreateTexture(ref bitmapWidth, ref bitmapHeight, true, null)) {
                    this.textures[idx] = null;
                    return false;
                }
            }

            // Column idx becomes hue idx degrees at full saturation and value; for example, column
            // 120 maps to hue 120.
            for (int idx = 0; idx < HsvColourPicker.BitmapWidth; ++idx) {
                Engine.ColourHSV hsv = new Engine.ColourHSV(idx, 1, 1);
                this.hueColours[idx] = HsvHelper.ToRgb(hsv);
            }

            // Each buffer is replaced with 360 * 32 = 11520 pixels, stored row by row.
            for (int idx = 0; idx < 3; ++idx) {
                this.pixelBuffers[idx] = new PixelBuffer();
                this.pixelBuffers[idx].Pixels = new Microsoft.Xna.Framework.Color[HsvColourPicker.BitmapWidth * HsvColourPicker.BitmapHeight];
            }

            // Paints and uploads the new strips without raising a change.
            this.UpdatePixelBuffers(false);

            return true;
        }

        internal override void DisposeTextures() {
            for (int idx = 0; idx < 3; ++idx) {
                if (this.textures[idx] != null) {
                    this.textures[idx].Release();
                    this.textures[idx] = null;
                }
            }
            // Null buffers make UpdatePixelBuffers skip painting until CreateTextures runs again.
            for (int idx = 0; idx < 3; ++idx) {
                if (this.pixelBuffers[idx] != null) {
                    this.pixelBuffers[idx].Pixels = null;
                    this.pixelBuffers[idx] = null;
                }
            }
            base.DisposeTextures();
        }

        /// <summary>
        /// Only missing bars are created, so a second call keeps the existing bars and their
        /// positions and just redoes the layout. Without a screen and renderer, all bars are
        /// dropped. Either way it then reads the bars back into hsv, which logs an error if any bar
        /// is missing. It always returns true.
        /// </summary>
        public bool RebuildScrollbars() {
            if (this.Screen != null && this.Screen.Renderer != null) {
                // HSV scroll bars
                for (int i = 0; i < 3; ++i) {
                    if (this.scrollbars[i] == null) {
                        // Each bar's settings section name ends in its index, giving three
                        // distinct names.
                        string scrollSettingsSecName = "Colour_HS_" + i;
                        this.scrollbars[i] = new OptionSlider(this.Screen, scrollSettingsSecName, this.Group, "MWIN_TEXBUT_NONE", null, this.Area.X, this.Area.Y, this.Area.W, this.Area.H);
                        if (i == 0) {
                            // The hue bar spans whole degrees 0 to 359, matching the 360-entry hue
                            // table; saturation and value span 0 to 1.
                            this.scrollbars[i].SetRange(0, 359, -1, -1);
                        } else {
                            this.scrollbars[i].SetRange(0, 1, -1, -1);
                        }
                        this.scrollbars[i].Owner = this;
                        // The bar index is registered with the handler; OnScrollbarEvent uses its
                        // value argument as the bar index.
                        this.scrollbars[i].SetHandler(this.OnScrollbarEvent, i, 0, false);
                        this.scrollbars[i].SetSplit(0.6f);
                    }
                }

                this.LayoutScrollbars();
            } else {
                // Set to empty
                for (int idx = 0; idx < 3; ++idx) {
                    this.scrollbars[idx] = null;
                }
            }

            this.ReadScrollbars(false);

            return true;
        }

        public void SetColour(in Engine.ColourRGB col, bool flagCallback = false) {
            // The colour is converted to HSV and compared with the current hsv. Only a real
            // difference is copied in and pushed to the bars, which also repaints the gradients.
            // The target push and the change or invalidate below happen every time.
            Engine.ColourHSV tmp = ColourHelper.RgbToHsv(col);
            if (!tmp.IsSameAs(ref this.hsv)) {
                this.hsv.CopyFrom(ref tmp);

                this.SyncScrollbars();
            }

            this.PushColourToTarget();

            // A change is raised only when asked for and permitted; OpenPicker is false because
            // this change did not come from dragging. Otherwise the item is just redrawn.
            if (flagCallback && this.CanRaiseChange(false)) {
                ChangeRecord tmpAC = this.CreateChangeRecord();
                tmpAC.OpenPicker = false;
                RaiseChange(tmpAC);
            } else {
                this.Invalidate();
            }
        }

        public void SetColour(in Engine.ColourRGBA col, bool flagCallback = false) {
            // The alpha channel is dropped; only R, G and B reach the picker.
            Engine.ColourRGB tmp = new Engine.ColourRGB(col.R, col.G, col.B);
            SetColour(in tmp, flagCallback);
        }

        public void SetColourWithCallback<T>(T col, ColourChangedHandler cb) {
            // The colour is set with flagCallback false, and the callback is stored only
            // afterwards.
            SetColourAny<T>(col, false);

            this.colourChangedCallback = cb;
        }

        internal override void RaiseColourChanged() {
            this.colourChangedCallback?.Invoke(this);
        }

        private void SetColourAny<T>(T col, bool flagCallback) {
            // Dispatch uses the runtime type of col, so only ColourRGB and ColourRGBA are
            // accepted. Any other type is logged and leaves the colour unchanged.
            if (col.GetType() == typeof(Engine.ColourRGB)) {
                Engine.ColourRGB colRGB = (Engine.ColourRGB)(object)col;
                SetColour(in colRGB, flagCallback);
            } else if (col.GetType() == typeof(Engine.ColourRGBA)) {
                Engine.ColourRGBA colRGBA = (Engine.ColourRGBA)(object)col;
                SetColour(in colRGBA, flagCallback);
            } else {
                Log.Error("Unsupported type:" + col.GetType());
            }
        }

        public void SetColourHolder(Engine.ColourRGBHolder col) {
            if (col == null) {
                // A null holder only clears the binding; the picker keeps its current colour.
                base.BindColour((Engine.ColourRGBHolder)null);
            } else {
                base.BindColour(col);

                // After binding, the holder's own colour is adopted without raising a change.
                // Because SetColour pushes to the target, the holder receives back its colour
                // after the round trip through HSV.
                Engine.ColourRGB tmpRGB = col.Get();
                SetColour(in tmpRGB, false);
            }
        }

        /// <summary>
        /// Writes the current colour, converted to RGB, into the bound target. It does nothing
        /// unless the binding is of colour kind and has a target. It is called after every repaint
        /// and every SetColour.
        /// </summary>
        public void PushColourToTarget() {
            if (this.Binding.Kind != MenuItem.BindingKind.Colour) {
                return;
            }
            if (this.Binding.ColourTarget == null) {
                return;
            }

            this.Binding.ColourTarget.Set(HsvHelper.ToRgb(this.hsv));
        }

        /// <summary>
        /// Reverse of PushColourToTarget: reads the bound target's RGB and applies it through
        /// SetColour under the same binding checks.
        /// </summary>
        public void PullColourFromTarget(bool flagCallback = false) {
            if (this.Binding.Kind != MenuItem.BindingKind.Colour) {
                return;
            }
            if (this.Binding.ColourTarget == null) {
                return;
            }

            Engine.ColourRGB tmpRGB = this.Binding.ColourTarget.Get();

            SetColour(in tmpRGB, flagCallback);
        }

        // Getters

        public Engine.ColourRGB GetColour() {
            // The RGB value is recomputed from hsv on each call; no RGB copy is cached.
            return HsvHelper.ToRgb(this.hsv);
        }

        public void GetColourOut(out Engine.ColourRGB col) {
            col = HsvHelper.ToRgb(this.hsv);
        }

        public void FillColourRgba(ref Engine.ColourRGBA col) {
            // Only R, G and B are overwritten, so the caller's alpha is preserved.
            Engine.ColourRGB tmpRGB = HsvHelper.ToRgb(this.hsv);
            col.R = tmpRGB.R;
            col.G = tmpRGB.G;
            col.B = tmpRGB.B;
        }

        internal override void Engage() {
            base.Engage();
        }

        internal override void Disengage() {
            // Child bars are disengaged before the base item.
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null) {
                    this.scrollbars[i].Disengage();
                }
            }

            base.Disengage();
        }

        internal override void LayoutScrollbars() {
            // The three bars share Area.H minus two 2-unit gaps. For example, with Area.H = 100
            // each bar is (100 - 4) / 3 = 32 tall, at Y, Y + 34 and Y + 68. A null bar is skipped
            // without advancing barY.
            float sepY = 2;
            float sbHeight = (this.Area.H - sepY * 2) / 3;
            float barY = this.Area.Y;
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null) {
                    // Move and resize scroll bar
                    Engine.Dimension barRect = new Engine.Dimension(this.Area.X, barY, this.Area.W, sbHeight);
                    this.scrollbars[i].SetArea(ref barRect);
                    barY += sepY + sbHeight;
                }
            }
        }

        internal override void Update() {
            if (this.Screen == null || this.Screen.Renderer == null) {
                return;
            }

            if (!this.CanDraw()) {
                return;
            }

            base.DrawInBounds(this.GetDisplayState());

            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null) {
                    if (this.textures[i] != null) {
                        // Each gradient is fitted to its bar's track bounds and drawn before that
                        // bar's Tick.
                        this.textures[i].SetBounds(ref this.scrollbars[i].TrackBounds());
                        this.textures[i].Draw();
                    }

                    this.scrollbars[i].Tick();
                }
            }

            this.RefreshLayout();
        }

        // callback from scroll bar

        public void OnScrollbarEvent(WindowInput input, ChangeRecord change, int value, int sellIndex) {
            // Events for a missing bar are ignored. Otherwise all three bars are re-read with
            // flagCallback true, so a change is raised even if the values match.
            if (this.scrollbars[value] == null) {
                return;
            }

            this.ReadScrollbars(true);
        }

        // User-Input Processing

        internal override bool HandleInput(sbyte code, bool isDown, byte modifiers, bool flagCallback) {
            if (!this.AcceptsInput(code, isDown, modifiers)) {
                return false;
            }

            // On mobile, the bar under the pointer is engaged before input is routed.
            if (Platform2.IsMobileDetected()) {
                this.ActivateScrollbar();
            }

            bool retVal = false;
            // Every non-null bar is offered the input, even after one has consumed it; the result
            // is true if any bar consumed it.
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null && this.scrollbars[i].HandleInput(code, isDown, modifiers, flagCallback)) {
                    retVal = true;
                }
            }
            return retVal;
        }

        internal override void EndDrag() {
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null) {
                    this.scrollbars[i].EndDrag();
                }
            }
        }

        internal override bool HandleScroll(float delta) {
            // Scrolling only reaches the bars while the picker has focus.
            if (!this.HasFocus()) {
                return false;
            }

            bool retVal = false;
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null && this.scrollbars[i].HandleScroll(delta)) {
                    retVal = true;
                }
            }
            return retVal;
        }

        internal override bool ActivateScrollbar() {
            if (this.Container == null) {
                return false;
            }

            // The last bar under the pointer wins; -1 means none.
            int mouseOverout = -1;
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null && this.Screen != null) {
                    if (this.Screen.IsPointerOver(ref this.scrollbars[i].Bounds, null)) {
                        mouseOverout = i;
                    }
                }
            }

            // TouchState becomes 1 if any bar is mid-drag, otherwise 0. If several bars are
            // dragging, the last one found wins.
            this.TouchState = 0;
            int focusedInner = -1;
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null && this.scrollbars[i].IsDragging()) {
                    this.TouchState = 1;
                    focusedInner = i;
                }
            }

            if (focusedInner < 0) {
                for (int i = 0; i < 3; ++i) {
                    // With no drag in progress, engaged bars that are not under the pointer are
                    // disengaged, unless the picker itself is dragging.
                    if (this.scrollbars[i] != null && i != mouseOverout && this.scrollbars[i].IsEngaged && !this.IsDragging()) {
                        this.scrollbars[i].Disengage();
                    }
                }
            }
            // A dragging bar takes priority over the hovered bar; the result is true only when a
            // bar was activated.
            if (focusedInner >= 0) {
                this.scrollbars[focusedInner].ActivateScrollbar();
                return true;
            } else if (mouseOverout >= 0) {
                if (!this.scrollbars[mouseOverout].IsEngaged) {
                    this.scrollbars[mouseOverout].Engage();
                }
                this.scrollbars[mouseOverout].ActivateScrollbar();
                return true;
            }
            return false;
        }

        internal override bool IsAnyScrollbarActive() {
            for (int i = 0; i < 3; ++i) {
                if (this.scrollbars[i] != null && this.scrollbars[i].IsAnyScrollbarActive()) {
                    return true;
                }
            }

            return false;
        }

        internal override bool HandleKey(InputCommand command) {
            // Keyboard commands are never handled here.
            return false;
        }

        public void ReadScrollbars(bool flagCallback) {
            if (this.Screen == null) {
                return;
            }

            // All three bars must exist; otherwise hsv is left untouched.
            if (this.scrollbars[0] == null || this.scrollbars[1] == null || this.scrollbars[2] == null) {
                Log.Error("No scrollbars");
                return;
            }

            float prevH = this.hsv.H;
            float prevS = this.hsv.S;
            float prevV = this.hsv.V;

            this.hsv.H = this.scrollbars[0].GetValue();
            this.hsv.S = this.scrollbars[1].GetValue();
            this.hsv.V = this.scrollbars[2].GetValue();

            // Hue is clamped to 0 to 359 because it indexes the 360-entry hue table; saturation
            // and value are taken as read.
            if (this.hsv.H < 0) {
                this.hsv.H = 0;
            }
            if (this.hsv.H > 359) {
                this.hsv.H = 359;
            }

            // Repainting is skipped when nothing changed, unless a callback is forced.
            if ((this.hsv.H != prevH || this.hsv.S != prevS || this.hsv.V != prevV) || flagCallback) {
                this.UpdatePixelBuffers(flagCallback);
            }
        }

        public void UpdatePixelBuffers(bool flagCallback) {
            if (this.Screen == null) {
                return;
            }

            // Size of the border
            WindowInput.ItemMetrics tmpCursorSize = GetItemMetrics();
            // Marker
            WindowInput.ColourMetrics tmpMarker = this.Screen.Colours;
            // Get index of hue
            int idxH = (int)this.hsv.H;
            // The saturation strip runs from grey at the current value (left, saturation 0) to the
            // pure hue at full value (right).
            Engine.ColourRGB rgbS = new Engine.ColourRGB(this.hsv.V, this.hsv.V, this.hsv.V);
            Engine.ColourRGB rgbV = this.hueColours[idxH];
            Engine.ColourRGB rgbVT = new Engine.ColourRGB(0, 0, 0);
            // Top of value
            float Vtr = (1 - this.hsv.S) + this.hsv.S * this.hueColours[idxH].R;
            float Vtg = (1 - this.hsv.S) + this.hsv.S * this.hueColours[idxH].G;
            float Vtb = (1 - this.hsv.S) + this.hsv.S * this.hueColours[idxH].B;
            Engine.ColourRGB rgbVB = new Engine.ColourRGB(Vtr, Vtg, Vtb);

            for (int idx = 0; idx < 3; ++idx) {
                if (this.pixelBuffers[idx] != null && this.pixelBuffers[idx].Pixels != null && this.pixelBuffers[idx].Pixels.Length > 0) {
                    for (int i = 0; i < HsvColourPicker.BitmapWidth; ++i) {
                        // The blend weight runs from 0 at column 0 to 1 at column 359, so both end
                        // colours appear exactly.
                        float ratioI = i / (float)(HsvColourPicker.BitmapWidth - 1);
                        float invRatioI = 1 - ratioI;

                        for (int j = 0; j < HsvColourPicker.BitmapHeight; ++j) {
                            int pixIdx = j * HsvColourPicker.BitmapWidth + i;

                            this.pixelBuffers[idx].Pixels[pixIdx].A = (byte)255;
                            // Pixels inside the border width on any edge are painted in the marker
                            // colour instead of the gradient; a zero border width disables that
                            // edge pair.
                            if ((tmpCursorSize.BorderX > 0 && (i < tmpCursorSize.BorderX || i >= HsvColourPicker.BitmapWidth - tmpCursorSize.BorderX)) || (tmpCursorSize.BorderY > 0 && (j < tmpCursorSize.BorderY || j >= HsvColourPicker.BitmapHeight - tmpCursorSize.BorderY))) {
                                this.pixelBuffers[idx].Pixels[pixIdx].R = (byte)(tmpMarker.Marker.R * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].G = (byte)(tmpMarker.Marker.G * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].B = (byte)(tmpMarker.Marker.B * 255);
                            } else if (idx == 0) {
                                // The hue strip takes column i's colour straight from the hue
                                // table, so it does not depend on the current hsv.
                                this.pixelBuffers[idx].Pixels[pixIdx].R = (byte)(this.hueColours[i].R * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].G = (byte)(this.hueColours[i].G * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].B = (byte)(this.hueColours[i].B * 255);
                            } else if (idx == 1) {
                                this.pixelBuffers[idx].Pixels[pixIdx].R = (byte)((rgbS.R * invRatioI + rgbV.R * ratioI) * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].G = (byte)((rgbS.G * invRatioI + rgbV.G * ratioI) * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].B = (byte)((rgbS.B * invRatioI + rgbV.B * ratioI) * 255);
                            } else {
                                this.pixelBuffers[idx].Pixels[pixIdx].R = (byte)((rgbVT.R * invRatioI + rgbVB.R * ratioI) * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].G = (byte)((rgbVT.G * invRatioI + rgbVB.G * ratioI) * 255);
                                this.pixelBuffers[idx].Pixels[pixIdx].B = (byte)((rgbVT.B * invRatioI + rgbVB.B * ratioI) * 255);
                            }
                        }
                    }

                    // An upload failure is logged with the strip index, and the remaining strips
                    // are still processed.
                    try {
                        if (this.textures[idx] != null && this.textures[idx].HasTexture()) {
                            this.textures[idx].Texture.SetData(this.pixelBuffers[idx].Pixels);
                        }
                    } catch (Exception ex) {
                        Log.LogException(ex, "Col " + idx);
                    }
                }
            }

            this.PushColourToTarget();

            // OpenPicker is set when any bar is being dragged at the moment the change is raised;
            // otherwise the item is only invalidated.
            if (flagCallback && this.CanRaiseChange(false)) {
                ChangeRecord tmpAC = this.CreateChangeRecord();
                tmpAC.OpenPicker = false;
                for (int i = 0; i < 3; ++i) {
                    if (this.scrollbars[i].IsDragging()) {
                        tmpAC.OpenPicker = true;
                    }
                }
                RaiseChange(tmpAC);
            } else {
                this.Invalidate();
            }
        }

        // Set from colour

        public void SyncScrollbars() {
            if (this.scrollbars[0] != null) {
                this.scrollbars[0].SetValue(this.hsv.H, false);
            }
            if (this.scrollbars[1] != null) {
                this.scrollbars[1].SetValue(this.hsv.S, false);
            }
            if (this.scrollbars[2] != null) {
                this.scrollbars[2].SetValue(this.hsv.V, false);
            }
            this.UpdatePixelBuffers(false);
        }

        /// <summary>
        /// Forwards to the picker passed as param, not necessarily this one; a null param is
        /// ignored.
        /// </summary>
        public void OnScrollbarEventUntyped(WindowInput input, ChangeRecord change, int value, int sellIndex, object param) {
            if (param == null) {
                return;
            }

            ((HsvColourPicker)param).OnScrollbarEvent(input, change, value, sellIndex);
        }

        /// <summary>
        /// Holds one strip's pixels row by row, with pixel (i, j) at index j * 360 + i. It starts
        /// as an empty array so unsized buffers are skipped.
        /// </summary>
        public class PixelBuffer {
            public Microsoft.Xna.Framework.Color[] Pixels = new Microsoft.Xna.Framework.Color[0];
        }
    }
}

using System.Runtime.InteropServices;
using App.Pictures;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tutorials {
    /// <summary>
    /// Draws the themed mouse cursor as one sprite from a shared sheet, in its own sprite batch,
    /// over the rest of the frame.
    /// </summary>
    public class CursorSprite {
        #region Public Constants

        public const sbyte MinCursorType = 0;
        public const sbyte MaxCursorType = 4;
        /// <summary>
        /// Minimum allowed cursor transparency.
        /// </summary>
        public const float MinAlpha = 0.1f;
        /// <summary>
        /// Maximum allowed cursor transparency.
        /// </summary>
        public const float MaxAlpha = 1f;

        #endregion

        #region Property Data

        private sbyte cursorType;
        private sbyte scale;
        private float alpha;
        private sbyte direction;

        #endregion

        #region General Properties

        /// <summary>
        /// The cursor image being rendered, an index into cursorNames.
        /// </summary>
        public sbyte CursorType() {
            return this.cursorType;
        }

        /// <summary>
        /// See CursorType.
        /// </summary>
        public void CursorType(sbyte value) {
            this.cursorType = value;
            this.UpdateLayout();
        }

        /// <summary>
        /// The size step for the cursor image being rendered; each step adds
        /// 12 pixels to the width and height.
        /// </summary>
        public sbyte Scale() {
            return this.scale;
        }

        /// <summary>
        /// See Scale.
        /// </summary>
        public void Scale(sbyte value) {
            this.scale = value;
            this.UpdateLayout();
        }

        /// <summary>
        /// The transparency or alpha level from 0.0 to 1.0 for the cursor.
        /// </summary>
        public float Alpha() {
            return this.alpha;
        }

        /// <summary>
        /// See Alpha.
        /// </summary>
        public void Alpha(float value) {
            this.alpha = value;
            this.UpdateLayout();
        }

        /// <summary>
        /// The direction of the cursor image, where 1 mirrors it horizontally.
        /// </summary>
        public sbyte Direction() {
            return this.direction;
        }

        /// <summary>
        /// See Direction.
        /// </summary>
        public void Direction(sbyte value) {
            this.direction = value;
            this.UpdateLayout();
        }
        #endregion

        #region Public Data

        /// <summary>
        /// A list of all the cursor type names.
        /// </summary>
        public string[] cursorNames;

        #endregion

        #region Private Variables

        private GameContext context;

        private ManagedTexture texture;
        /// <summary>
        /// The cursor color including the alpha value.
        /// </summary>
        private Color colour;
        private SpriteBatch spriteBatch;
        private BlendState blendState;
        /// <summary>
        /// The offset subtracted from the position for the cursor within the rectangle.
        /// </summary>
        private Vector2 offset;
        /// <summary>
        /// The source rectangle for the cursor image.
        /// </summary>
        private Rectangle sourceRect;
        private Engine.Size size;
        /// <summary>
        /// The rectangle the cursor should fill (with scale factored in).  The X and Y
        /// are not constant.
        /// </summary>
        private Rectangle destRect;

        #endregion

        #region Constructor

        public CursorSprite(GameContext context) {
            this.context = context;
            this.cursorNames = new string[] { "System", "Arrow 1", "Arrow 2", "Hand 1", "Hand 2" };
            // Localized names replace the defaults by position, so the list must be at least as
            // long as cursorNames. A missing item leaves a null name.
            if (Localizer.HasList("Controllers_CursorTypes")) {
                for (int index = 0; index < this.cursorNames.Length; index++) {
                    this.cursorNames[index] = Localizer.GetListItem("Controllers_CursorTypes", index)?.GetText();
                }
            }
            // Type 0, scale 0 and direction 0 give the first image at 17 by 23 pixels, drawn
            // unmirrored.
            this.cursorType = 0;
            this.scale = 0;
            this.alpha = 1f;
            this.destRect = new Rectangle(0, 0, 10, 10);
            this.UpdateLayout();
        }

        #endregion

        #region Public Methods

        public bool Load() {
            if (this.texture == null) {
                this.texture = new ManagedTexture(this.context, null, false);
            }
            // If loading fails, the texture and batch are cleared so Draw returns early instead of
            // drawing a missing image.
            if (!this.texture.LoadTexture(CursorSprite.CursorsPath, true, ManagedTexture.AlphaType.FileAlpha)) {
                this.texture = null;
                this.spriteBatch = null;
                return false;
            }
            try {
                this.spriteBatch = new SpriteBatch(this.context.GraphicsDevice);
            }
            catch (System.Exception ex) {
                Log.Exception(ex);
                this.spriteBatch = null;
                // Unload releases the texture that was just loaded, so a failed batch creation
                // leaves nothing held.
                this.Unload();
                return false;
            }
            this.blendState = this.context.Loader.GetBlendState(ContentLoader.BlendMode.AlphaBlend);
            this.UpdateLayout();
            return true;
        }

        public void Unload() {
            if (this.texture != null) {
                this.texture.Release();
                this.texture = null;
            }
            this.spriteBatch = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Must run after every property change, because the destination size, offset and colour
        /// are all derived here.
        /// </summary>
        private void UpdateLayout() {
            // Types 2 to 4 pick their own area of the sheet; every other value, including 0 and 1,
            // uses the first area.
            if (this.cursorType == 2) {
                this.sourceRect = new Rectangle(0, 128, 95, 127);
            }
            else if (this.cursorType == 3) {
                this.sourceRect = new Rectangle(128, 0, 127, 127);
            }
            else if (this.cursorType == 4) {
                this.sourceRect = new Rectangle(128, 128, 127, 127);
            }
            else {
                this.sourceRect = new Rectangle(0, 0, 95, 127);
            }
            // Scale 2 gives 41 by 47 pixels. A negative scale shrinks the cursor and can make its
            // size zero or negative.
            this.size = new Engine.Size(17 + (float)this.scale * 12, 23 + (float)this.scale * 12);
            this.offset = new Vector2(12, 8);
            // The hotspot (12, 8) is given in sheet pixels and scaled to screen size. For example,
            // 12 * 17 / 95 rounds to 2 and 8 * 23 / 127 rounds to 1.
            this.offset.X = Interpolation.Round((this.offset.X * this.size.W) / (float)this.sourceRect.Width);
            this.offset.Y = Interpolation.Round((this.offset.Y * this.size.H) / (float)this.sourceRect.Height);
            this.colour = new Color(1f, 1f, 1f, this.alpha);
            this.destRect.Width = (int)this.size.W;
            this.destRect.Height = (int)this.size.H;
            if (this.direction == 1) {
                // A negative width makes SpriteBatch mirror the image. The hotspot's X offset is
                // negated to match, so the same screen point stays under the pointer.
                this.destRect.Width = -this.destRect.Width;
                this.offset.X = -this.offset.X;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Places the rectangle so the hotspot, not the top-left corner, sits on pos.
        /// </summary>
        internal void SetPosition([In] [ParamTag] ref Vector2 pos) {
            this.destRect.X = Interpolation.Round(pos.X - this.offset.X);
            this.destRect.Y = Interpolation.Round(pos.Y - this.offset.Y);
        }

        #endregion

        public void Draw() {
            if (
                this.spriteBatch == null
                || ((GraphicsResource)this.spriteBatch).IsDisposed
                || this.context.Loader == null
                || this.texture == null
            ) {
                return;
            }
            // The loader's shared batch is paused so this batch can draw on its own; it is resumed
            // only if it was running before.
            bool wasActive = this.context.Loader.SuspendBatch();
            // Immediate mode with its own Begin and End draws the cursor right away, so it is not
            // reordered with other sprites.
            this.spriteBatch.Begin(SpriteSortMode.Immediate, this.blendState, SamplerState.LinearWrap, DepthStencilState.None, RasterizerState.CullNone, null, null);
            this.spriteBatch.Draw(this.texture.Texture, this.destRect, new Rectangle?(this.sourceRect), this.colour);
            this.spriteBatch.End();
            if (wasActive) {
                this.context.Loader.ResumeBatch();
            }
        }

        private static readonly string CursorsPath = string.Concat(Platform2.AssetsFolder, "/Common/Misc/Cursors.png");
    }
}

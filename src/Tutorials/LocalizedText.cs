/*
 * Holds one text string with an optional translated form and a cached width. Translate fills the
 * translated form through a FontFace and remeasures, ReplaceText drops both derived values, and
 * GetDisplayText prefers the translation when one is present.
 */
using System;

namespace Tutorials
{
    public class LocalizedText
    {
        private string text;
        /// <summary>
        /// Set by Measure and cleared whenever the text or its translation changes; null means not
        /// measured.
        /// </summary>
        public float? cachedWidth;
        private string translatedText;

        public string GetText()
        {
            return text;
        }

        public string A() => GetText();

        private void SetText(string value)
        {
            text = value;
        }

        public LocalizedText(String s){
            SetText(s);
        }

        /// <summary>
        /// Both derived values came from the old text, so they are reset here.
        /// </summary>
        public void ReplaceText(String s)
        {
            SetText(s);
            cachedWidth = null;
            this.translatedText = null;
        }

        /// <summary>
        /// Passes the translation if there is one, else the original, to font.A and caches the
        /// result. A null font clears the cache.
        /// </summary>
        public float? Measure(Common.FontFace font)
        {
            if (font == null)
            {
                this.cachedWidth = null;
                return null;
            }
            if (this.translatedText != null)
                this.cachedWidth = font.A(this.translatedText, false);
            else
                this.cachedWidth = font.A(ToString(), false);
            return this.cachedWidth;
        }

        /// <summary>
        /// No translation is kept when font or text is null, or when font.b returns false for the
        /// text. A font.C result that StringUtil.A matches against the original is discarded, so
        /// GetDisplayText falls back to the original.
        /// </summary>
        public void Translate(Common.FontFace font, bool logUnsupported)
        {
            this.translatedText = null;
            this.cachedWidth = null;
            if (font == null)
                return;
            if (ToString() == null)
                return;
            if (!font.b(ToString()))
                return;
            if (logUnsupported)
                Common.Log.e("Text has unsupported characters: " + ToString());
            this.translatedText = font.C(ToString());
            if (this.translatedText != null && Common.StringUtil.A(translatedText, ToString()))
                this.translatedText = null;
            Measure(font);
        }

        public String GetDisplayText()
        {
            if (translatedText != null)
                return translatedText;
            else
                return ToString();
        }

        public override String ToString()
        {
            return text;
        }
    }
}

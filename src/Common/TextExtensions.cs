/*
 * Null-safe extension methods on LocalizedText. Each reads the text through GetText and passes it
 * to a StringUtil helper, so callers can test or search a LocalizedText without checking it for
 * null first.
 */
using System;
using Tutorials;

namespace Common
{
    public static class TextExtensions
    {
        public static String TextOrNull(this LocalizedText text)
        {
            if (text == null)
                return null;
            return text.GetText();
        }

        /// <summary>
        /// Gives 0 both for a null object and for an object whose text is null.
        /// </summary>
        public static int TextLength(this LocalizedText text)
        {
            if (text == null)
                return 0;
            if (text.GetText() == null)
                return 0;
            return text.GetText().Length;
        }

        /// <summary>
        /// A null object counts as empty; otherwise the answer is StringUtil.A applied to the text.
        /// </summary>
        public static bool IsEmptyText(this LocalizedText text)
        {
            if (text == null)
                return true;
            return StringUtil.A(text.GetText());
        }

        public static bool HasText(this LocalizedText text)
        {
            if (text == null)
                return false;
            return StringUtil.a(text.GetText());
        }

        /// <summary>
        /// Two null objects compare as not equal, because either side being null returns false
        /// before StringUtil.A is reached.
        /// </summary>
        public static bool TextEquals(this LocalizedText text, LocalizedText other)
        {
            if (text == null)
                return false;
            if (other == null)
                return false;
            return StringUtil.A(text.GetText(), other.GetText());
        }

        /// <summary>
        /// A null value is passed on to StringUtil.A; only a null LocalizedText is caught here.
        /// </summary>
        public static bool TextEqualsValue(this LocalizedText text, string value)
        {
            if (text == null)
                return false;
            return StringUtil.A(text.GetText(), value);
        }
        public static bool TextContains(this LocalizedText text, string value)
        {
            if (text == null)
                return false;
            return StringUtil.a(text.GetText(), value);
        }

        public static bool TextContainsText(this LocalizedText text, LocalizedText other)
        {
            if (text == null)
                return false;
            if (other == null)
                return false;
            return StringUtil.a(text.GetText(), other.GetText());
        }

        /// <summary>
        /// A null LocalizedText returns 0, which callers cannot tell apart from a 0 returned by
        /// StringUtil.b.
        /// </summary>
        public static int TextIndexOf(this LocalizedText text, string value)
        {
            if (text == null)
                return 0;
            return StringUtil.b(text.GetText(), value);
        }

        /// <summary>
        /// Also returns 0 when either object is null.
        /// </summary>
        public static int TextIndexOfText(this LocalizedText text, LocalizedText other)
        {
            if (text == null)
                return 0;
            if (other == null)
                return 0;
            return StringUtil.b(text.GetText(), other.GetText());
        }
    }
}

// Stand-in for Android.Text: editable text, watchers, input filters, input types, Html.FromHtml, text-change event args.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Flags] public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, NumberFlagDecimal = 8192, NumberFlagSigned = 4096, TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagMultiLine = 131072, TextVariationPassword = 128, TextVariationEmailAddress = 32, NumberVariationPassword = 16 }

    public partial interface ISpanned : ICharSequence { }
    public partial interface IEditable : ICharSequence, ISpanned { IEditable Append(ICharSequence text); void Clear(); }
    public partial interface INoCopySpan : IJavaObject { }
    public partial interface ITextWatcher : INoCopySpan
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }
    public partial interface IInputFilter : IJavaObject { ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend); }

    /// <summary>Plain text as a char sequence (spans are not kept).</summary>
    public partial class SpannableString : Java.Lang.Object, ISpanned
    {
        protected string m_Text;
        public SpannableString(string text) { m_Text = text ?? ""; }
        public char CharAt(int index) => m_Text[index];
        public int Length() => m_Text.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(m_Text.Substring(start, end - start));
        public override string ToString() => m_Text;
        public IEnumerator<char> GetEnumerator() => m_Text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_Text.GetEnumerator();
    }

    /// <summary>The text of an EditText as its watchers see it; edits go back to the owner.</summary>
    public partial class SpannableStringBuilder : SpannableString, IEditable
    {
        readonly Action<string> m_Set;
        public SpannableStringBuilder(string text) : this(text, null) { }
        internal SpannableStringBuilder(string text, Action<string> set) : base(text) { m_Set = set; }
        public IEditable Append(ICharSequence text) => Replace(m_Text + text);
        public IEditable Append(string text) => Replace(m_Text + text);
        public void Clear() => Replace("");
        /// <summary>
        /// The whole text is replaced and passed to the owner, and no input filters run; Android's
        /// SpannableStringBuilder applies its filters on each replace.
        /// </summary>
        IEditable Replace(string s) { m_Text = s; m_Set?.Invoke(s); return this; }
    }

    public static partial class Html
    {
        /// <summary>Text of an HTML fragment: br/p become line breaks, other tags drop, entities decode.</summary>
        public static ISpanned FromHtml(string source)
        {
            string s = Regex.Replace(source ?? "", @"<\s*br\s*/?\s*>|</\s*p\s*>", "\n", RegexOptions.IgnoreCase);
            return new SpannableString(WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", "")));
        }
    }

    public partial class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            string s = source.ToString().Substring(start, end - start);
            return s.Any(char.IsLower) ? new Java.Lang.String(s.ToUpperInvariant()) : null;
        }
    }

    public partial class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int m_Max;
        public InputFilterLengthFilter(int max) { m_Max = max; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Unlike Android's LengthFilter, this stub never moves the cut back off a high
            // surrogate, so a surrogate pair can be split at the limit.
            int keep = m_Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String("");
            if (keep >= end - start) return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}

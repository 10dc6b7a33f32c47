// Stands in for Android.Text.Html: turns HTML into the text a person reads: runs of white space become one space,
// <br> ends a line, <p> a paragraph, other tags are dropped and entities decoded. The styling (bold...) is not kept.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            string text = Regex.Replace(source, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</?p\s*/?>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return new Spanned(WebUtility.HtmlDecode(text));
        }

        private sealed class Spanned : Java.Lang.Object, ISpanned
        {
            private readonly string text;

            internal Spanned(string text) { this.text = text; }

            public override string ToString() => text;
        }
    }
}

/*
 * Converts BBCode text to HTML for display and to plain, encoded text for previews. Every call to
 * ToHtmlString builds a new parser from a fixed tag table. The table passes link, image and colour
 * values through filter methods that accept only certain URL schemes or colour syntaxes.
 * ToPreviewString does not use the parser: it removes bracketed tags with a regular expression and
 * HTML-encodes what remains.
 */
using CodeKicker.BBCode;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace GaldaRex.Valridor
{
    public static class BBCodeHelper
    {
        private static BBCodeParser DefaultParser
        {
            get
            {
                // Builds a new parser on each access, in error-free mode, with the placeholder tag
                // enabled and list items that may omit their closing tag.
                return GetParser(ErrorMode.ErrorFree, true, BBTagClosingStyle.AutoCloseElement, false, false);
            }
        }


        private static BBCodeParser GetParser(ErrorMode errorMode, bool includePlaceholder, BBTagClosingStyle listItemBBTagClosingStyle, bool enableIterationElementBehavior, bool noUrl = false)
        {
            BBCodeParser parser = new BBCodeParser(errorMode, null, new[]
                {
                    // HTML is escaped automatically before the bbtags are inserted
                    new BBTag("b", "<b>", "</b>"),
                    new BBTag("i", "<span style=\"font-style:italic;\">", "</span>"),
                    new BBTag("u", "<span style=\"text-decoration:underline;\">", "</span>"),
                    new BBTag("color", "<span style=\"color: ${forecolor};\">", "</span>",
                                new BBAttribute("forecolor", "", attributeTransformer: GetColor), new BBAttribute("forecolor", "forecolor", attributeTransformer: GetColor)),
                    new BBTag("code", "<pre class=\"prettyprint\">", "</pre>"),
                    new BBTag("img", "<img src=\"${content}\" />", "", false, true, content => GetLinkUrl(content) ?? string.Empty),

                    // BBTagClosingStyle.AutoCloseElement allows for omitting the closing tag for the list elements, behaves like B <li>s can't be nested inside <li>s.
                    // (Corresponds to the <!ELEMENT li (#PCDATA | %block;)* -(li)> in the XHTML DTD specification.)
                    new BBTag("list", "<ul>", "</ul>"),
                    new BBTag("*", "<li>", "</li>", true, listItemBBTagClosingStyle, null, enableIterationElementBehavior),

                    new BBTag("url", "<a target=\"_blank\" href=\"${href}\">", "</a>",
                                new BBAttribute("href", "", attributeTransformer: GetUrlHref), new BBAttribute("href", "href", attributeTransformer: GetUrlHref)),
                    new BBTag("url2", "<a target=\"_blank\" href=\"${href}\">", "</a>",
                                new BBAttribute("href", "", attributeTransformer: GetUrl2Href), new BBAttribute("href", "href", attributeTransformer: GetUrl2Href)),

                    new BBTag("quote", "<blockquote><cite>Quote from ${caption}:</cite>", "</blockquote>", new BBAttribute("caption", ""), new BBAttribute("caption", "caption")),
                    ! includePlaceholder ? null : new BBTag("placeholder", "${name}", "", false, BBTagClosingStyle.LeafElementWithoutContent, null, new BBAttribute("name", "", attributeTransformer: name => "xxx" + name.AttributeValue + "yyy"))
            }.Where(x => x != null).ToArray());
            return parser;
        }

        private static readonly string[] LinkSchemes = { Uri.UriSchemeHttp, Uri.UriSchemeHttps, Uri.UriSchemeFtp, Uri.UriSchemeMailto };

        /// <summary>
        /// Returns the original string unchanged, or null when it has a scheme other than http,
        /// https, ftp or mailto. Whitespace and control characters are removed before the check, so
        /// "jav a:x" is tested as scheme "java" and rejected.
        /// </summary>
        private static string GetLinkUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return url;
            string compact = new string(url.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
            int colon = compact.IndexOf(':');
            if (colon < 0) return url;
            int delimiter = compact.IndexOfAny(new[] { '/', '?', '#' });
            // A '/', '?' or '#' before the first colon means the colon is not a scheme separator,
            // so "/page:1" is kept as a relative link.
            if (delimiter >= 0 && delimiter < colon) return url;
            string scheme = compact.Substring(0, colon);
            return LinkSchemes.Contains(scheme, StringComparer.OrdinalIgnoreCase) ? url : null;
        }

        /// <summary>
        /// Accepts "#fff", "red" or "rgb(0, 0, 0)". Characters such as ';' or ':' never match.
        /// </summary>
        private static readonly Regex ColorRegex = new Regex(@"^(#[0-9a-fA-F]{3,8}|[a-zA-Z]+|rgb\([\d\s,%]+\))$");

        // Only a colour name, a hex value or rgb() goes into the style, so no other declaration
        // can be added to it.
        private static string GetColor(IAttributeRenderingContext attributeRenderingContext)
        {
            string color = attributeRenderingContext.AttributeValue;
            return string.IsNullOrEmpty(color) || !ColorRegex.IsMatch(color) ? null : color;
        }

        private static string GetUrlHref(IAttributeRenderingContext attributeRenderingContext)
        {
            return GetLinkUrl(attributeRenderingContext.AttributeValue);
        }

        private static string GetUrl2Href(IAttributeRenderingContext attributeRenderingContext)
        {
            if (!string.IsNullOrEmpty(attributeRenderingContext.AttributeValue)) return GetLinkUrl(attributeRenderingContext.AttributeValue);
            string url = attributeRenderingContext.GetAttributeValueByID("content");
            // Without an href the content is used as the link, but only when it starts with
            // "http:" or "https:".
            return string.IsNullOrEmpty(url) || !(url.StartsWith("http:") || url.StartsWith("https:")) ? null : url;
        }

        /// <summary>
        /// The BBCode is converted first; then carriage returns are dropped and each line feed
        /// becomes a break, so "a\r\nb" yields "a&lt;br/&gt;b".
        /// </summary>
        public static string ToHtmlString(string bbCode)
        {
            if (String.IsNullOrEmpty(bbCode))
                return string.Empty;

            return DefaultParser.ToHtml(bbCode)
              .Replace("\r", "")
              .Replace("\n", "<br/>")
              ;
        }

        public static string ToPreviewString(string bbCode)
        {
            if (String.IsNullOrEmpty(bbCode))
                return string.Empty;

            // The lazy match removes each bracketed run within a line, so "[b]hi[/b]" becomes
            // "hi". A bracket pair that spans a line break is kept, because '.' does not match a
            // newline.
            Regex regex = new Regex(@"\[.*?\]");
            bbCode = WebUtility.HtmlEncode(regex.Replace(bbCode, string.Empty));

            // Runs of CR and LF are turned into spacing.
            Regex regex2 = new Regex(@"[\r\n]+");
            // This replacement runs after the HTML encoding, so the inserted &nbsp; entities are
            // not encoded again.
            return regex2.Replace(bbCode, "&nbsp;&nbsp;&nbsp;&nbsp;");
        }
    }
}

/*
 * Drives BBCodeHelper's two renderers with sample markup: ToHtmlString turns known tags into HTML,
 * and ToPreviewString strips the tags to leave a short text. Each InlineData row pairs an input
 * with the exact output expected.
 */
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class BBCodeHelperTests
    {
        /// <summary>
        /// Rows cover escaping of text and attribute values, a colour value carrying extra CSS
        /// emptied entirely, non-http link targets emptied while the link text stays, unclosed tags
        /// closed at the end, stray closing and unknown tags left as text, and an open tag inside a
        /// list item closed before the list ends.
        /// </summary>
        [Theory]
        [InlineData("[b]Hi[/b] & <x>", "<b>Hi</b> &amp; &lt;x&gt;")]
        [InlineData("[color=red]c[/color]", "<span style=\"color: red;\">c</span>")]
        [InlineData("[color=red;background:url(x)]c[/color]", "<span style=\"color: ;\">c</span>")]
        [InlineData("[url=http://example.org/?a=1&b=2]site[/url]", "<a target=\"_blank\" href=\"http://example.org/?a=1&amp;b=2\">site</a>")]
        [InlineData("[url=javascript:alert(1)]x[/url]", "<a target=\"_blank\" href=\"\">x</a>")]
        [InlineData("[url2]http://example.org[/url2]", "<a target=\"_blank\" href=\"http://example.org\">http://example.org</a>")]
        [InlineData("[url2]https://example.org[/url2]", "<a target=\"_blank\" href=\"https://example.org\">https://example.org</a>")]
        [InlineData("[url2]javascript:x[/url2]", "<a target=\"_blank\" href=\"\">javascript:x</a>")]
        [InlineData("[img]http://example.org/a.png[/img]", "<img src=\"http://example.org/a.png\" />")]
        [InlineData("[list][*]one[*]two[/list]", "<ul><li>one</li><li>two</li></ul>")]
        [InlineData("[quote=Ann]hi[/quote]", "<blockquote><cite>Quote from Ann:</cite>hi</blockquote>")]
        [InlineData("[code]a<b\nc[/code]", "<pre class=\"prettyprint\">a&lt;b<br/>c</pre>")]
        [InlineData("[placeholder=abc]", "xxxabcyyy")]
        [InlineData("[b]open", "<b>open</b>")]
        [InlineData("x[/b]", "x[/b]")]
        [InlineData("[nope]y[/nope]", "[nope]y[/nope]")]
        [InlineData("[list][*]a[b]b[/list]c", "<ul><li>a<b>b</b></li></ul>c")]
        public void ToHtmlStringRendersTheTagsAndMendsBrokenMarkup(string bbCode, string html)
        {
            Assert.Equal(html, BBCodeHelper.ToHtmlString(bbCode));
        }

        [Fact]
        public void ToPreviewStringDropsTagsAndSpacesLineBreaks()
        {
            // The pipe stays, the angle brackets are escaped, and the three line-break characters
            // here come out as four non-breaking spaces.
            Assert.Equal("a|b &lt;c&gt;&nbsp;&nbsp;&nbsp;&nbsp;d", BBCodeHelper.ToPreviewString("[b]a|b[/b] <c>\r\n\nd"));
        }
    }
}

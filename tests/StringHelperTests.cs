/*
 * Covers the string extensions in four groups: character-class checks, shaping text for display,
 * the 'Name #n' index suffix, and encodings from JavaScript arrays to Base64, hex, file sizes and
 * a key-based cipher. Expected values with decimals are built with ToString so they follow the
 * current culture.
 */
using System;
using System.Text;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class StringHelperTests
    {
        [Fact]
        public void TextChecks()
        {
            Assert.True("abcXYZ".IsAlpha());
            Assert.False("abc1".IsAlpha());
            Assert.True("abc1".IsAlphaNumeric());
            Assert.False("abc-1".IsAlphaNumeric());
            Assert.True("0123".IsNumeric());
            // A minus sign is not a digit, so a negative number fails IsNumeric.
            Assert.False("-1".IsNumeric());
            Assert.True("12".IsDecimal());
            Assert.False("x".IsDecimal());
            Assert.True('+'.IsSymbol());
            // The index picks one character: the letter at 0 is no symbol, the dollar at 1 is.
            Assert.False("a$".IsSymbol(0));
            Assert.True("a$".IsSymbol(1));
            Assert.True("Zoë O'Neil-Smith".IsUnicodeName());
            Assert.False("Ann2".IsUnicodeName());
            // A string of only spaces counts as empty.
            Assert.True(" ".IsEmpty());
            Assert.True("x".IsNotEmpty());
            Assert.True("abc".EqualsInvariant("ABC", true));
            Assert.True("abc".UnequalsInvariant("ABC"));
            // Passing false turns off case sensitivity; by default ^h misses the capital H.
            Assert.True("Hello".Matches("^h", false));
            Assert.False("Hello".Matches("^h"));
        }

        [Fact]
        public void TextShaping()
        {
            // The flag decides whether a newline follows: a gets one, b does not.
            StringBuilder lines = new StringBuilder().AppendConditionalNewLine("a", true).AppendConditionalNewLine("b", false);

            // WordWrap breaks at spaces and line breaks within 7 characters and cuts a longer
            // word: the ten-letter word splits into 7 and 3.
            Assert.Equal(new[] { "one two", "three", "abcdefg", "hij" }, "one two three\r\nabcdefghij".WordWrap(7));
            Assert.Equal("  ab  ", "ab".Center(6));
            // The ellipsis counts toward the length: 4 letters plus three dots make 7.
            Assert.Equal("abcd...", "abcdefghij".Truncate(7));
            // Only the first two items are listed, then the given remainder text and an ellipsis.
            Assert.Equal("a, b, 2 more...", StringHelper.CappedListAsString(new[] { "a", "b", "c", "d" }, 2, "2 more"));
            Assert.Equal("Abc", "abc".FirstLetterToUpper());
            // Repeat appends the character or string the given number of times after the original.
            Assert.Equal("ab--", "ab".Repeat('-', 2));
            Assert.Equal("abxyxy", "ab".Repeat("xy", 2));
            Assert.Equal("Zoe Cafe", "Zoë Café".RemoveDiacritics());
            Assert.Equal("http://x", "x".PrependIfAbsent("http://"));
            Assert.Equal("x/", "x/".AppendIfAbsent("/"));
            Assert.Equal(string.Empty, ((string)null).EmptyIfNull());
            // AppendLine adds c and a newline to the same builder, giving a, newline, b, c,
            // newline.
            Assert.Equal("a" + Environment.NewLine + "b" + "c" + Environment.NewLine, StringHelper.AppendLine(lines, "c").ToString());
            // Log returns its input unchanged, so it can sit inside an expression.
            Assert.Equal("x", "x".Log());
        }

        [Fact]
        public void IndexDefinitions()
        {
            Assert.Equal(2, "Name #2".GetIndexDefinition());
            // Text without a suffix gives -1, and so does a '#' with no digits after it.
            Assert.Equal(-1, "Name".GetIndexDefinition());
            Assert.Equal("Name", "Name #2".RemoveIndexDefinition());
            // With 1 passed and a suffix of 23, the text comes back unchanged.
            Assert.Equal("Name #23", "Name #23".RemoveIndexDefinition(1));
            Assert.Equal(10, "Name #10".GetIndexDefinition());
            Assert.Equal(-1, "Name #".GetIndexDefinition());
        }

        [Fact]
        public void Encodings()
        {
            Assert.Equal("['a','b\\'c']", StringHelper.GetJavaScriptArray(new[] { "a", "b'c" }));
            // Backslashes are doubled and the slash after '<' is escaped with a backslash.
            Assert.Equal("['a\\\\','<\\/script>']", StringHelper.GetJavaScriptArray(new[] { "a\\", "</script>" }));
            Assert.Equal("[1,2]", StringHelper.GetJavaScriptIntArray(new[] { 1, 2 }));
            Assert.Equal("aGk=", "hi".ToBase64String());
            Assert.Equal("hi", "aGk=".FromBase64String());
            Assert.Equal("Wm/Dqw==", "Zoë".ToBase64String());
            Assert.Equal("Zoë", "Wm/Dqw==".FromBase64String());
            Assert.Equal(new byte[] { 0x0A, 0xFF }, StringHelper.GetBytesFromHexString("0aff"));
            // An odd number of hex digits throws ArgumentException.
            Assert.Throws<ArgumentException>(() => StringHelper.GetBytesFromHexString("abc"));
            Assert.Equal("0x0A-0xFF", StringHelper.GetHexStringFromBytes(new byte[] { 0x0A, 0xFF }, "-", "0x"));
            Assert.Equal("512 B", 512.AsFileSize());
            // Sizes step by 1024 with one decimal above bytes: 1536 bytes is 1.5 kB.
            Assert.Equal(1.5m.ToString("0.0") + " kB", 1536.AsFileSize());
            Assert.Equal(2m.ToString("0.0") + " MB", (2 * 1024 * 1024).AsFileSize());
            // RandomText returns Base64 of the requested number of random bytes, so decoding gives
            // 16 bytes back.
            Assert.Equal(16, Convert.FromBase64String(StringHelper.RandomText(16)).Length);
        }

        [Fact]
        public void EncryptAndDecryptWithAKey()
        {
            // A round trip with the same key restores the non-ASCII text, and an empty key is
            // refused.
            string secret = "geheim ë".Encrypt("key");

            Assert.NotEqual("geheim ë", secret);
            Assert.Equal("geheim ë", secret.Decrypt("key"));
            Assert.Throws<ArgumentException>(() => "geheim".Encrypt(""));
        }
    }
}

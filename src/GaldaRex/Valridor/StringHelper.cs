/*
 * Gathers string and StringBuilder extension helpers: character-class checks used by the
 * validation attributes, text layout (word wrapping, centering, truncating, capped lists),
 * escaping for JavaScript literals, Base64, hex and file-size conversion, diacritic removal,
 * trailing "#digits" suffix handling and a TripleDES round trip. The methods keep no state. A few
 * chain together, such as the serialization helpers going through ToBase64String and
 * FromBase64String, and Decrypt only reverses Encrypt when both get the same key.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Web.Security;
using System.Text.RegularExpressions;
using System.Globalization;
using System;

namespace GaldaRex.Valridor
{
    public static class StringHelper
    {
        public static bool IsSymbol(this char c)
        {
            return char.IsSymbol(c);
        }

        public static bool IsDecimal(this string @this)
        {
            decimal d;
            return decimal.TryParse(@this, out d);
        }
        
        public static bool IsSymbol(this string s, int index)
        {
            return char.IsSymbol(s, index);
        }

        /// <summary>
        /// Checks that no character falls outside ASCII a-z and A-Z, so an empty string returns
        /// true and an accented letter such as é returns false. IsAlphaNumeric and IsNumeric below
        /// work the same way with a wider or narrower set.
        /// </summary>
        public static bool IsAlpha(this string @this)
        {
            return !Regex.IsMatch(@this, @"[^a-zA-Z]");
        }

        public static bool IsAlphaNumeric(this string @this)
        {
            return !Regex.IsMatch(@this, @"[^a-zA-Z0-9]");
        }

        public static bool IsNumeric(this string @this)
        {
            // Only ASCII digits count, so "-3" and "1.5" both fail while "" passes.
            return !Regex.IsMatch(@this, @"[^0-9]");
        }

        /// <summary>
        /// Null or empty counts as valid. Otherwise the text is either a single letter, or starts
        /// with a letter or apostrophe, continues with letters, spaces, apostrophes or hyphens, and
        /// ends with a letter: "a'b-c" passes, "ab-" fails. The 200 ms limit makes a slow match
        /// throw RegexMatchTimeoutException instead of running on.
        /// </summary>
        public static bool IsUnicodeName(this string @this)
        {
            return (String.IsNullOrEmpty(@this)) ||
                (Regex.IsMatch(@this,
                @"^[\p{L}'][ \p{L}'-]*[\p{L}]$|^[\p{L}]$",
                RegexOptions.None,
                TimeSpan.FromMilliseconds(200)));
        }

        public static bool IsEmpty(this string @this)
        {
            // True for null, empty or whitespace-only text; IsNotEmpty is its exact negation.
            return 
                ((string.IsNullOrEmpty(@this)) || 
                string.IsNullOrWhiteSpace(@this));
        }

        public static bool IsNotEmpty(this string @this)
        {
            return 
                     (!string.IsNullOrEmpty(@this) && 
                      !string.IsNullOrWhiteSpace(@this));
        }

        public static string EmptyIfNull(this string @this)
        {
            return (string.IsNullOrEmpty(@this)) ? string.Empty : @this;
        }

        public static StringBuilder AppendLine(this StringBuilder sb, string line)
        {
            sb.Append(line + Environment.NewLine);
            return sb;
        }

        public static bool Matches(this string input, string regEx, bool matchCase = true)
        {
            // matchCase true gives a case-sensitive compiled regex; false gives IgnoreCase without
            // compilation.
            return Regex.Match(input, regEx, matchCase ? RegexOptions.Compiled : RegexOptions.IgnoreCase).Success;
        }

        public static string FirstLetterToUpper(this string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            if (input.Length < 2)
                return input.ToUpper();
            // Only the first character is upper-cased, using the current culture, so "hello world"
            // becomes "Hello world".
            return input.Substring(0, 1).ToUpper() + input.Substring(1, input.Length - 1);
        }


        /// <summary>
        /// Splits on newlines first and wraps each paragraph by recursion. Within a paragraph,
        /// words are joined with single spaces while the line stays within maxLength, and a word
        /// longer than maxLength is cut into maxLength pieces whose remainder starts the next line.
        /// With maxLength 5, "aaa bb cccccccc" gives "aaa", "bb", "ccccc", "ccc". A maxLength of
        /// zero or less returns the text untouched as one line.
        /// </summary>
        public static string[] WordWrap(this string text, int maxLength)
        {
            var lines = new List<string>();

            if (maxLength <= 0)
                return new[] { text };

            // remove unwanted carriage returns
            text = text.Replace("\r", string.Empty);

            var parts = text.Split('\n');
            if (parts.Count() > 1)
            {
                foreach (var p in parts)
                {
                    lines.AddRange(WordWrap(p, maxLength));
                }
            }
            else
            {
                // split words by breakable chars
                var words = text.Split(' ');
                string currentLine = string.Empty;

                foreach (var word in words)
                {
                    // The first word on a line needs no separating space, hence the two length
                    // tests.
                    if ((currentLine.Length == 0 && currentLine.Length + word.Length <= maxLength) ||
                        (currentLine.Length > 0 && currentLine.Length + word.Length + 1 <= maxLength))
                    {
                        // add words to a line as long as they fit
                        if (currentLine.Length == 0)
                            currentLine += word;
                        else
                            currentLine += " " + word;
                    }
                    else if (word.Length > maxLength)
                    {
                        // word is too long for the maximum line to fit
                        // add existing line first
                        if (currentLine.Length != 0)
                        {
                            lines.Add(currentLine);
                            currentLine = string.Empty;
                        }

                        // chop up line
                        string text1 = word;
                        while (text1.Length > maxLength)
                        {
                            lines.Add(text1.Substring(0, maxLength));
                            text1 = text1.Substring(maxLength);
                        }
                        if (text1.Length > 0)
                        {
                            currentLine = text1;
                        }
                    }
                    else
                    {
                        // add line to the list
                        lines.Add(currentLine);
                        currentLine = word;
                    }
                }

                // An empty line is kept, so paragraph breaks stay.
                if (currentLine.Length > 0 || lines.Count == 0)
                    lines.Add(currentLine);
            }

            return lines.ToArray();
        }

        public static string Center(this string text, int maxLength, char paddingChar = ' ')
        {
            if (text.Length > maxLength)
                return text;

            // Extra padding goes on the right: "ab" centred in 7 is padded left to 4 ("  ab") and
            // then right to 7 ("  ab   "). Text longer than maxLength is returned unchanged.
            return text
                .PadLeft(((maxLength - text.Length) / 2) + text.Length, paddingChar)
                .PadRight(maxLength, paddingChar);
        }

        /// <summary>
        /// Enumerates items twice, once for Take and once for Count, so a lazy sequence is
        /// evaluated twice. With items a, b, c, d, max 3 and more "more", the result is a, b, c
        /// plus "more...", which CappedListAsString joins as "a, b, c, more..."; with the default
        /// empty more the tail is just "...".
        /// </summary>
        public static IEnumerable<string> CappedList(IEnumerable<string> items, int max, string more)
        {
            var arr = items.Take(max).ToList();
            if (items.Count() > max)
                arr.Add(more + "...");
            return arr;
        }

        public static string CappedListAsString(IEnumerable<string> items, int max = 3, string more = "")
        {
            var arr = CappedList(items, max, more);
            return String.Join(", ", arr);
        }

        public static string Truncate(this string s, int max)
        {
            // The ellipsis counts toward max: "Hello world".Truncate(8) keeps five characters and
            // returns "Hello...".
            return (s.Length > max) ? s.Substring(0, max - 3) + "..." : s;
        }
        
        public static StringBuilder AppendConditionalNewLine(this StringBuilder @this, string value, bool newLine)
        {
            // The call binds to StringBuilder's own AppendLine(string), which adds
            // Environment.NewLine after value.
            return newLine ? @this.AppendLine(value) : @this.Append(value);
        }

        public static string GetJavaScriptArray(IEnumerable<string> array)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again. "</" becomes "<\/" so a value cannot end an enclosing
            // script element, and it's turns into 'it\'s'.
            return "[" + string.Join(",", array.Select(e => "'" + e.Replace("\\", "\\\\").Replace("'", "\\'").Replace("</", "<\\/") + "'")) + "]";
        }

        public static string GetJavaScriptIntArray(IEnumerable<int> array)
        {
            return "[" + string.Join(",", array.Select(e => e.ToString())) + "]";
        }

        // Base 64 conversion methods
        public static string ToBase64String(this string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        public static string FromBase64String(this string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        public static string GetSerializedBase64String<T>(this T arg)
        {
            // The Serialize result is UTF-8 encoded and Base64 wrapped;
            // GetDeserializedObjectFromBase64String undoes those steps in reverse order.
            return SerializationHelper.Serialize(arg).ToBase64String();
        }

        public static T GetDeserializedObjectFromBase64String<T>(this string base64)
        {
            return SerializationHelper.Deserialize<T>(base64.FromBase64String());
        }

        /// <summary>
        /// Each pair of hex digits becomes one byte, so "0AFF" gives {0x0A, 0xFF}. An odd length
        /// throws ArgumentException, and a non-hex pair makes Convert.ToByte throw FormatException.
        /// </summary>
        public static byte[] GetBytesFromHexString(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new ArgumentException("hex string must have a length that is a multiple of 2");
            int length = hex.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        public static string GetHexStringFromBytes(byte[] data, string separator = "", string bytePrefix = "")
        {
            // Each byte prints as two upper-case digits with the prefix before it: {0x0A, 0xFF}
            // with separator " " and prefix "0x" gives "0x0A 0xFF".
            return string.Join(separator,
                data.Select(b => String.Format("{0}{1:X2}", bytePrefix, b)));
        }

        /// <summary>
        /// Thresholds are strict, so exactly 1024 prints "1024 B" and 1536 prints "1.5 kB". The one
        /// decimal place uses the current culture's separator.
        /// </summary>
        public static string AsFileSize(this int numberOfBytes)
        {
            decimal len = numberOfBytes;
            if (len > 1024 * 1024)
                return $"{len / (1024 * 1024):0.0} MB";
            if (len > 1024)
                return $"{len / 1024:0.0} kB";
            return $"{len} B";
        }

        public static bool EqualsInvariant(this string @this, string value, bool ignoreCase = false)
        {
            return ignoreCase ? string.Equals(@this, value, StringComparison.InvariantCultureIgnoreCase) : string.Equals(@this, value, StringComparison.InvariantCulture);
        }

        public static bool UnequalsInvariant(this string @this, string value, bool ignoreCase = false)
        {
            return ! @this.EqualsInvariant(value, ignoreCase);
        }

        /// <summary>
        /// Appends the character amount times, so "ab".Repeat('-', 3) is "ab---"; zero or a
        /// negative amount returns the input unchanged.
        /// </summary>
        public static string Repeat(this string @this, char character, int amount)
        {
            for (int i = 0; i < amount; i++)
                @this += character;

            return @this;
        }

        public static string Repeat(this string @this, string append, int amount)
        {
            for (int i = 0; i < amount; i++)
                @this += append;

            return @this;
        }
        
        public static string Log(this string @this)
        {
            // Returns the input so the call can sit inside an expression chain.
            Console.WriteLine(@this);
            return @this;
        }
        
        #region Random

        public static string RandomText(int length)
        {
            // Membership.GeneratePassword supplies length characters, and their bytes in the
            // system default encoding are then Base64 encoded, so the returned string is not
            // length characters long.
            var bytes = Encoding.Default.GetBytes(Membership.GeneratePassword(length, 0));
            return Convert.ToBase64String(bytes);
        }

        #endregion

        #region Diacritics

        public static string RemoveDiacritics(this string text)
        {
            // FormD splits accented letters into a base letter plus combining marks, the marks are
            // dropped, and FormC recombines what remains: "café" becomes "cafe".
            var normalized = text.Normalize(NormalizationForm.FormD);

            var sb = new StringBuilder();
            foreach (var c in normalized.Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark))
                sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        #endregion

        #region Fake SqlFunctions for LINQ

        /// <summary>
        /// Reads a trailing "#" plus digits: "Item #12" gives 12, and no suffix gives -1. With
        /// amountOfNumbers 2 the "#" must sit right before exactly two final digits, so "Item #123"
        /// gives -1. Too many digits make Convert.ToInt32 throw OverflowException.
        /// </summary>
        public static int GetIndexDefinition(this string @this, int amountOfNumbers = 0)
        {
            var regex = amountOfNumbers > 0 ? new Regex($"([#][0-9]{{{amountOfNumbers}}})$") : new Regex("([#][0-9]+)$");
            var index = regex.Matches(@this);
            if (!index.GetEnumerator().MoveNext())
                return -1;

            return Convert.ToInt32(index[0].Value.Replace("#", string.Empty));
        }

        public static string RemoveIndexDefinition(this string @this, int amountOfNumbers = 0)
        {
            // Without a count, the pattern also accepts a bare trailing "#". After removal,
            // trailing spaces are trimmed, so "Item #12" becomes "Item".
            var regex = amountOfNumbers > 0 ? new Regex($"([#][0-9]{{{amountOfNumbers}}})$") : new Regex("([#][0-9]*)$");
            var index = regex.Matches(@this);
            return
                (index.GetEnumerator().MoveNext()) ?
                    @this.Remove(index[0].Index).TrimEnd(new char[] {' '}) :
                    @this;
        }

        #endregion

        #region Encryption

        /// <summary>TripleDES (3DES) encryption. Multiple passes of DES encryption.</summary>
        public static string Encrypt(this string source, string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("InvalidKey");

            // Get the byte array of the string
            var bytesToBeEncrypted = Encoding.UTF8.GetBytes(source);
            // Hash the key with MD5
            byte[] keyArray;
            // MD5 turns any key into 16 bytes, a length TripleDES accepts as a key, so keys of any
            // length work. Decrypt hashes its key the same way.
            using (var hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }

            // Prepare 3DES
            using (var tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider())
            {
                tdes.Key = keyArray;
                // ECB with PKCS7 padding needs no IV, so the output is just Base64 of the
                // ciphertext, and Decrypt must use the same mode and padding.
                tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
                tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                // Encrypt & Exit
                var cTransform = tdes.CreateEncryptor();
                var resultArray = cTransform.TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                tdes.Clear();
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }

        /// <summary>TripleDES (3DES) decryption. Multiple passes of DES encryption.</summary>
        public static string Decrypt(this string source, string key)
        {

            // Get the byte array of the string
            var bytesToBeDecrypted = Convert.FromBase64String(source);
            // Hash the key with MD5
            byte[] keyArray;
            using (var hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }

            // Prepare 3DES for decryption
            using (var tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider())
            {
                tdes.Key = keyArray;
                tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
                tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                var cTransform = tdes.CreateDecryptor();
                // A wrong key or altered input usually fails the PKCS7 padding check and throws
                // CryptographicException.
                var resultArray = cTransform.TransformFinalBlock(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                tdes.Clear();
                return Encoding.UTF8.GetString(resultArray);
            }
        }
        #endregion

        #region Affix

        public static string PrependIfAbsent(this string @this, string value)
        {
            // StartsWith and EndsWith use culture-sensitive comparison.
            // "path".PrependIfAbsent("/") gives "/path", and an existing prefix or suffix leaves
            // the string unchanged.
            return @this.StartsWith(value) ? @this : value + @this;
        }

        public static string AppendIfAbsent(this string @this, string value)
        {
            return @this.EndsWith(value) ? @this : @this + value;
        }

        #endregion

    }
}

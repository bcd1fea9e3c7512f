using System;
using GaldaRex.Valridor;

namespace Example
{
    /// <summary>
    /// Calls a few of the library's helpers and prints what they give.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine(BBCodeHelper.ToHtmlString("[b]Valridor[/b] turns [url=http://example.org]BBCode[/url] into HTML"));
            Console.WriteLine(SepaHelper.GetCreditorIdentifier("12345678", "0000"));
            foreach (string line in "A helper library for strings, SEPA identifiers and views".WordWrap(20))
            {
                Console.WriteLine(line);
            }
        }
    }
}

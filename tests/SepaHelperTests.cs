/*
 * Tests building and checking SEPA creditor identifiers, which embed check digits, and looking up
 * a BIC from the bank code inside an IBAN.
 */
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class SepaHelperTests
    {
        [Fact]
        public void CreditorIdentifierCarriesItsCheckDigits()
        {
            Assert.Equal("NL69ZZZ123456780000", SepaHelper.GetCreditorIdentifier("12345678", "0000"));
            // A null second part gives an empty string instead of an identifier.
            Assert.Equal(string.Empty, SepaHelper.GetCreditorIdentifier("12345678", null));
            Assert.True(SepaHelper.IsValidCreditorIdentifier("NL69ZZZ123456780000"));
            // Changing one digit, or dropping one, makes the identifier fail the check.
            Assert.False(SepaHelper.IsValidCreditorIdentifier("NL69ZZZ123456790000"));
            Assert.False(SepaHelper.IsValidCreditorIdentifier("NL69ZZZ12345678000"));
        }

        [Fact]
        public void GetBicFromIbanReadsTheBankCode()
        {
            // Spaces and lower case in the IBAN are accepted.
            Assert.Equal("ABNANL2A", SepaHelper.GetBicFromIban("nl91 abna 0417 1643 00"));
            // An unknown bank code, or an IBAN too short to hold one, gives null.
            Assert.Null(SepaHelper.GetBicFromIban("NL91XXXX0417164300"));
            Assert.Null(SepaHelper.GetBicFromIban("NL91"));
        }
    }
}

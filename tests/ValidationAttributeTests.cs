/*
 * Runs the custom validation attributes through Validator.TryValidateObject on one model with a
 * property per attribute. Passing true validates every property, and the results of all three
 * calls collect in one list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GaldaRex.Valridor.ValidationAttributes;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class ValidationAttributeTests
    {
        public class SignUp
        {
            [Alphabetic]
            public string Letters { get; set; }

            [AlphaNummeric]
            public string Code { get; set; }

            [Date]
            public string Birthday { get; set; }

            [Date(inTheFuture: true)]
            public string Start { get; set; }

            [EMail]
            public string Mail { get; set; }

            [NoSymbols]
            public string Plain { get; set; }

            [Numeric]
            public string Number { get; set; }

            [Time]
            public string Clock { get; set; }
        }

        [Fact]
        public void ValidatorAppliesEachAttribute()
        {
            SignUp valid = new SignUp { Letters = "abc", Code = "abc1", Birthday = "2000-01-31", Start = "2999-01-01", Mail = "ann@example.org", Plain = "a b", Number = "123", Clock = "19:05" };
            // Each of the eight properties breaks its attribute: a digit among letters, a symbol,
            // an unparseable date, a past date where a future one is required, a mail without a
            // domain, a plus sign, a decimal point, and an impossible time.
            SignUp invalid = new SignUp { Letters = "abc1", Code = "abc!", Birthday = "no day", Start = "2000-01-01", Mail = "ann@", Plain = "a+b", Number = "1.2", Clock = "25:99" };
            SignUp blank = new SignUp();
            List<ValidationResult> results = new List<ValidationResult>();

            Assert.True(Validator.TryValidateObject(valid, new ValidationContext(valid), results, true));
            Assert.False(Validator.TryValidateObject(invalid, new ValidationContext(invalid), results, true));
            // Eight results, one per property, since the valid run added none.
            Assert.Equal(8, results.Count);
            // With every property null, each attribute lets the empty value pass.
            Assert.True(Validator.TryValidateObject(blank, new ValidationContext(blank), results, true));
        }
    }
}

/*
 * Pins the exact ToString text of the two custom exceptions, including the argument names joined
 * by commas and the newline before the message.
 */
using GaldaRex.Valridor.Classes.Exceptions;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class ExceptionTests
    {
        [Fact]
        public void ToStringNamesTheArgumentsAndVersions()
        {
            Assert.Equal("Multiple arguments caused an exception: from, to. \n Message: both empty", new MultipleArgumentException("both empty", "from", "to").ToString());
            Assert.Equal("The version for database '1.0' doesn't match the current version '2.0'.", new VersionMismatchException("1.0", "2.0", "database").ToString());
        }
    }
}

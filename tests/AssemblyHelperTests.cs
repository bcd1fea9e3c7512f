/*
 * Checks that the assembly helper extensions, called on an instance of this test class, report the
 * test assembly's product name, file version and informational version, which may carry a suffix
 * after the number.
 */
using System.Linq;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class AssemblyHelperTests
    {
        [Fact]
        public void ReadsTheCallersProductAndVersions()
        {
            AssemblyHelperTests caller = new AssemblyHelperTests();

            Assert.Equal("GaldaRex.Valridor.Tests", caller.GetAssemblyAttributes().Single().Product);
            Assert.Equal("1.0.0.0", caller.GetFileVersion());
            Assert.Equal("1.0.0.0", caller.GetFileVersionInfo().FileVersion);
            Assert.StartsWith("1.0.0", caller.GetInformationalVersion());
        }
    }
}

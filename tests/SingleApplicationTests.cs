/*
 * Checks that SingleApplication.Run refuses a second form while the first is still running.
 */
using System.Windows.Forms;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class SingleApplicationTests
    {
        [Fact]
        public void RunWhileTheFormIsOpenReturnsFalse()
        {
            bool? second = null;
            using (Form form = new Form())
            {
                // Shown fires inside the first Run's message loop, so the second call happens
                // while the first form is open; closing it then lets the first Run return true.
                form.Shown += (sender, e) =>
                {
                    second = SingleApplication.Run(new Form());
                    form.Close();
                };

                Assert.True(SingleApplication.Run(form));
            }
            Assert.False(second);
        }
    }
}

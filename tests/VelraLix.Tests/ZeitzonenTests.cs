/*
 * Tests the time-zone parameter: its list of zone names and what writing a zone sends to
 * parameters 5100, 5101 and 5103.
 */
using System.Linq;
using Xunit;
using HERMES.Interface;
using VelraLix.Model;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    public class ZeitzonenTests
    {
        [Fact]
        public void Zustaende_EnthaltenBerlinEinmalUndSindSortiert()
        {
            string[] namen = new ParameterTimeZoneSelection().ParameterStates.Select(x => x.Value).ToArray();

            Assert.Single(namen, "Europe/Berlin");
            // Compares the list with a copy sorted by the default string comparison.
            Assert.Equal(namen.OrderBy(x => x), namen);
        }

        [Theory]
        [InlineData("Europe/Berlin", "Europe/Berlin", "60", "1")]
        [InlineData("Asia/Tehran", "Asia/Tehran", "210", "0")]
        [InlineData("Mars/Olympus", "-", "-", "-")]
        public void WriteToDevice_SendetZoneVersatzUndSommerzeit(string zone, string name, string versatz, string sommerzeit)
        {
            Device dev = Geraet();
            // Presets "-", so that any parameter the write leaves untouched can be told apart.
            foreach (ushort para in new ushort[] { 5100, 5101, 5103 })
                dev.WriteToDevice(para, 0, "-");

            // A known zone sends its name, its offset in minutes (60 for Berlin, 210 for Tehran)
            // and 1 or 0 for summer time. A zone missing from the list leaves all three parameters
            // at "-".
            new ParameterTimeZoneSelection { ParaId = 5100, RawValue = zone }.WriteToDevice(dev);

            Assert.Equal(new[] { name, versatz, sommerzeit }, new ushort[] { 5100, 5101, 5103 }.Select(x => dev.Parameters[x].ReadFromDevice<string>(0)));
        }
    }
}

/*
 * Runs the util with no board. /? prints the usage text with exit status 0, and an empty command
 * line against a fresh registry store reports that nothing is registered, with status 9897 & 0xFF.
 */
using Xunit;

namespace ReleModule.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void HelpPrintsUsage()
        {
            int code;
            string output = new Cli().Run("/?", out code);
            Assert.Equal(0, code);
            Assert.StartsWith("Утилита командной строки для управления релейным модулем.", output);
            Assert.Contains("\t/f - найти устройства релейных модулей на данном компьютере", output);
            Assert.Contains("\t/d<номер порта> - Дать команду кросс-плате на указанном порту", output);
            Assert.Contains("\t/s<номер порта> - Послать сырые байты в порт", output);
        }

        [Fact]
        public void ListWithNothingRegistered()
        {
            int code;
            string output = new Cli().Run("", out code);
            Assert.Equal("Нет зарегистрированных устройств.\n", output);
            Assert.Equal(9897 & 0xFF, code);
        }
    }
}

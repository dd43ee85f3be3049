using System.IO;
using System.Text;
using System.Threading;
using ReleModuleDevice;
using Xunit;

namespace ReleModule.Tests
{
    /// <summary>ReleModuleUtil's board commands, run on the board stand-in linked as COM5.</summary>
    public class BoardTests
    {
        /// <summary>
        /// One Cli per test instance: its Folder and Registry are new temp directories, so
        /// registrations made by -cda, -save or -delete don't leak into other tests.
        /// </summary>
        readonly Cli cli = new Cli();

        Board Board(string link = "COM5")
        {
            // Disposing the returned board removes the link and stops its reader, so each test
            // wraps it in using. The default link COM5 is what /d5 and /s5 reach.
            return new Board(Path.Combine(cli.Folder, link), 85);
        }

        /// <summary>The seven lines Program prints for a relay state, with the given relays on.</summary>
        public static string Relays(params int[] on)
        {
            StringBuilder sb = new StringBuilder();
            for (int n = 1; n <= 7; n++)
                sb.Append("Реле" + n + " - " + (System.Array.IndexOf(on, n) >= 0) + "\n");
            return sb.ToString();
        }

        [Fact]
        public void DeviceInfo()
        {
            using (Board())
            {
                int code;
                Assert.Equal("Power_Interrupter;firmware: 1.2(14-12-26);protocol:1.0;type:47;subtype:1;serial:0000000000003039\n", cli.Run("/d5 -di", out code));
                Assert.Equal(0, code);
            }
        }

        [Fact]
        public void GetStateToCsv()
        {
            using (Board())
            {
                int code;
                string csv = Path.Combine(cli.Folder, "state.csv");
                // A new board starts with every relay off, so both the console listing and the
                // file written through --csv show all seven as False.
                Assert.Equal(Relays(), cli.Run("/d5 -grs --csv=" + csv, out code));
                Assert.Equal(0, code);
                Assert.Equal("1;False\n2;False\n3;False\n4;False\n5;False\n6;False\n7;False\n", File.ReadAllText(csv));
            }
        }

        [Fact]
        public void SetState2()
        {
            using (Board())
            {
                int code;
                // Only relays 1 and 5 are named, so every other relay stays off in the state the
                // util prints.
                Assert.Equal(Relays(1, 5), cli.Run("/d5 -srs2 --rele1=1 --rele5=1", out code));
                Assert.Equal(0, code);
            }
        }

        [Fact]
        public void SetState1()
        {
            using (Board())
            {
                int code;
                Assert.Equal(Relays(2), cli.Run("/d5 -srs --rele2=1", out code));
                Assert.Equal(0, code);
                // The board still holds relay 2 on from the previous run. This call turns it off
                // while turning 1 and 3 on, which shows that the switches change held state rather
                // than rebuilding it.
                Assert.Equal(Relays(1, 3), cli.Run("/d5 -srs --rele1=1 --rele2=0 --rele3=1", out code));
            }
        }

        [Fact]
        public void Impulse()
        {
            using (Board())
            {
                int code;
                // The printed state is taken right after the pulse starts, so relay 2 shows on.
                // The 350 ms sleep leaves 50 ms beyond the 300 ms pulse before the next read.
                Assert.Equal(Relays(2), cli.Run("/d5 -imp --rele2=1 --time=300", out code));
                Thread.Sleep(350);
                Assert.Equal(Relays(), cli.Run("/d5 -grs", out code));
            }
        }

        [Fact]
        public void Impulse2()
        {
            using (Board())
            {
                int code;
                // Both relays are reported on at once. Waiting 450 ms outlasts the longer 400 ms
                // pulse, so the later read finds all of them off.
                Assert.Equal(Relays(1, 3), cli.Run("/d5 -imp2 --rele1=200 --rele3=400", out code));
                Thread.Sleep(450);
                Assert.Equal(Relays(), cli.Run("/d5 -grs", out code));
            }
        }

        [Fact]
        public void ChangeAddressThenDelete()
        {
            using (Board())
            {
                int code;
                // After the change the board answers only at address 86, so later commands must
                // pass --da=86. The empty command line lists the registry, which holds COM5 at 86
                // until -delete removes it.
                Assert.Equal("Адрес устройства изменен\n", cli.Run("/d5 -cda --newda=86", out code));
                Assert.Equal(Relays(), cli.Run("/d5 --da=86 -grs", out code));
                Assert.Equal("Зарегистрованы устройства:\nCOM5 адрес: 86\n", cli.Run("", out code));
                Assert.Equal("Регистрация устройства удалена\n", cli.Run("/d5 --da=86 -delete", out code));
                Assert.Equal("Нет зарегистрированных устройств.\n", cli.Run("", out code));
            }
        }

        [Fact]
        public void SendRawFrame()
        {
            using (Board())
            {
                int code;
                // The frame is 02, attempt 07, address 55 (85), length 01, command 79 (get state),
                // then the check byte 07^55^01^79 = 2A. The reply echoes attempt 07, adds 00 00,
                // and ends with 07^55^03^79^00^00 = 28.
                string output = cli.Run("/s5 \"--package=02 07 55 01 79 2A\"", out code);
                Assert.Equal("02 07 55 03 79 00 00 28", output.Trim());
                Assert.Equal(0, code);
                // No board is linked as COM9, so the exchange fails. The expected status is 9900 &
                // 0xFF = 172, because the process exit status keeps only the low byte.
                cli.Run("/s9 \"--package=02 07 55 01 79 2A\"", out code);
                Assert.Equal(9900 & 0xFF, code);
            }
        }

        [Fact]
        public void FindAndSave()
        {
            // Here the board is linked as COM0, so /f has to search for it rather than being told
            // a port. -save then registers what it found at address 85.
            using (Board("COM0"))
            {
                int code;
                string output = cli.Run("/f --da=85 -save", out code);
                Assert.Matches("^Устройство обнаружено: .* Адрес: 85\n", output);
                Assert.Equal(0, code);
                Assert.Equal("Зарегистрованы устройства:\nCOM0 адрес: 85\n", cli.Run("", out code));
                // No board answers at 90, so the search comes up empty with status 9899 & 0xFF.
                Assert.Equal("Устройств не обнаружено\n", cli.Run("/f --da=90", out code));
                Assert.Equal(9899 & 0xFF, code);
            }
        }

        [Fact]
        public void ErrorPaths()
        {
            using (Board())
            {
                int code;
                // The board drops frames meant for other addresses, so address 1 gets no reply and
                // the util reports read error 200.
                Assert.Equal("Ошибка чтения данных (200)\n", cli.Run("/d5 --da=1 -grs", out code));
                Assert.Equal(9900 & 0xFF, code);
                // The board itself refuses address 0 with code 13, which the util passes on as its
                // exit status. The later cases are rejected by the util's own argument checks,
                // each with its own 99xx status.
                Assert.Equal("Неверный формат или значение параметров команды\n", cli.Run("/d5 -cda --newda=0", out code));
                Assert.Equal(13, code);
                Assert.Equal("Не задано значение параметра --newda\n", cli.Run("/d5 -cda", out code));
                Assert.Equal(9999 & 0xFF, code);
                Assert.Equal("Неправильное значение --rele1=x\n", cli.Run("/d5 -srs2 --rele2=1 --rele1=x", out code));
                Assert.Equal(9999 & 0xFF, code);
                Assert.Equal("В команде /d необходимо указать номер порта (/d20)\n", cli.Run("/d", out code));
                Assert.Equal(9991 & 0xFF, code);
                Assert.Equal("Неизвестная команда устройства.Допустимые команды устройства: -di,-grs,-srs,-srs2,-imp,-imp2,-cda,-delete.\n", cli.Run("/d5", out code));
                Assert.Equal(9992 & 0xFF, code);
            }
        }
    }
}

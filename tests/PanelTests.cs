/*
 * Puts UC_CommandExecMonitoring on a shown form and checks that it mirrors the bound driver's last
 * exchange with an in-process board. The panel shows the bytes sent and received, the device error
 * code and text, and the driver's exception message. It then swaps in a driver for an absent
 * address to see the error shown, and finally disposes the form to check that the driver still
 * works without the panel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ReleModuleDevice;
using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;
using Xunit;

namespace ReleModule.Tests
{
    /// <summary>UC_CommandExecMonitoring on a form, its driver talking to the board stand-in (in-process).</summary>
    public class PanelTests
    {
        [Fact]
        public void PanelShowsTheLastExchange()
        {
            Cli cli = new Cli();
            string cwd = Environment.CurrentDirectory;
            // The driver opens "COM5" in the current folder.
            Environment.CurrentDirectory = cli.Folder;
            try
            {
                using (new Board(Path.Combine(cli.Folder, "COM5"), 85))
                using (Form form = new Form())
                {
                    UC_CommandExecMonitoring panel = new UC_CommandExecMonitoring();
                    form.Controls.Add(panel);
                    form.Show();
                    DrvReleModule driver = new DrvReleModule(new DeviceConnectionParams(5, DrvReleModule.DefaultBaudRate, 85));
                    panel.Driver = driver;
                    driver.GetReleState();
                    // The sent frame is attempt 0, address 85, get state, with check byte
                    // 00^55^01^79 = 2D. Each byte takes two hex digits and a space. The sent box
                    // is padded with eight blank cells and the received one starts with six, so
                    // both span fourteen cells.
                    Assert.Equal("02 00 55 01 79 2D " + new string(' ', 8 * 3), panel.Controls["tbSentBytes"].Text);
                    // The reply's check byte is 00^55^03^79^00^00 = 2F.
                    Assert.Equal(new string(' ', 6 * 3) + "02 00 55 03 79 00 00 2F ", panel.Controls["tbReceivedBytes"].Text);
                    Assert.Equal("0", panel.Controls["tbDeviceErrorCode"].Text);
                    Assert.Equal("Выполнено", panel.Controls["tbDeviceErrorCodeDescription"].Text);
                    Assert.Equal("Ошибок нет", panel.Controls["tbDriverExceptionMessage"].Text);

                    // The board drops frames for address 1, so this driver gets no reply, and the
                    // panel shows the read error once it is bound to that driver.
                    DrvReleModule absent = new DrvReleModule(new DeviceConnectionParams(5, DrvReleModule.DefaultBaudRate, 1));
                    panel.Driver = absent;
                    absent.GetReleState();
                    Assert.Equal("Ошибка чтения данных (200)", panel.Controls["tbDriverExceptionMessage"].Text);

                    // Once the form has disposed the panel, the driver's commands no longer reach it.
                    form.Dispose();
                    absent.DeviceAddress = 85;
                    absent.GetReleState();
                    Assert.True(absent.LastResult);
                }
            }
            finally
            {
                // Restored in finally because the current directory is process-wide and later
                // tests rely on their own.
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}

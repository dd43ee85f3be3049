// An example of the command-execution monitor panel: the panel on a form, filled from a relay
// board's answer to GetReleState. Usage: CommandExecMonitoring.exe [port, default 5]
using System;
using System.Drawing;
using System.Windows.Forms;
using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;

namespace CommandExecMonitoring
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5;
            DrvReleModule driver = new DrvReleModule(new DeviceConnectionParams(port, DrvReleModule.DefaultBaudRate, 85));
            UC_CommandExecMonitoring panel = new UC_CommandExecMonitoring();
            panel.Dock = DockStyle.Fill;
            panel.Driver = driver;
            Form form = new Form();
            form.Font = new Font(form.Font.FontFamily, 8f);
            form.Text = "COM" + port;
            form.ClientSize = panel.Size;
            form.Controls.Add(panel);
            form.Shown += delegate { driver.GetReleState(); };
            Application.Run(form);
        }
    }
}

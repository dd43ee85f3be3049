/*
 * Tests the driver's registry settings in-process against a fresh registry store. Saving settings
 * alone doesn't create a default. A DefaultDevice value under the address's Device key lets
 * LoadDefaultSettings restore the port. Deleting clears it the first time and fails the second.
 */
using System;
using Microsoft.Win32;
using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;
using Xunit;

namespace ReleModule.Tests
{
    public class DriverTests
    {
        /// <summary>DefaultDevice under Device&lt;address&gt;: LoadDefaultSettings takes it, DeleteCurrentSettings drops it with its port.</summary>
        [Fact]
        public void DefaultDeviceRules()
        {
            // The in-process driver's registry calls go to this new, empty folder. The variable is
            // set for the whole process, so it stays set for later tests.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", new Cli().Registry);
            DrvReleModule drv = new DrvReleModule(new DeviceConnectionParams(5, 0, 77));
            Assert.Equal(BaseMelvovexDriver.DefaultBaudRate, drv.BaudRate);
            Assert.False(drv.LoadDefaultSettings());
            drv.SaveCurrentSettings();
            Assert.False(drv.LoadDefaultSettings());
            // Address 77 selects the Device77 key, and the value 5 names the port that
            // LoadDefaultSettings restores. ComPort is reset to 0 first so that the restore shows.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SydeVia\ReleModule\Device77", true))
                key.SetValue("DefaultDevice", "5");
            drv.ComPort = 0;
            Assert.True(drv.LoadDefaultSettings());
            Assert.Equal(5, drv.ComPort);
            drv.DeleteCurrentSettings();
            Assert.True(drv.LastResult);
            Assert.False(drv.LoadDefaultSettings());
            drv.DeleteCurrentSettings();
            Assert.False(drv.LastResult);
            Assert.Null(DrvReleModule.GetRegisteredDevices());
        }
    }
}

/*
 * Drives a relay module through the inherited driver. Each relay operation sends a command code
 * and payload through DoCommand and, on success, returns byte 6 of the reply; otherwise it returns
 * 0. _LastResult is cleared before each operation and set only on success, so callers read
 * LastResult to tell a real 0 from a failure. Per-address settings live under HKLM
 * SOFTWARE\SydeVia\ReleModule\Device<address> as values named "COM<port>", and
 * GetRegisteredDevices walks those keys to rebuild connection parameters. ChangeDeviceAddress
 * depends on both parts: it deletes the old address's entry before changing DeviceAddress and
 * saves a new one afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using Sydevia.Devices.Common;
using System.Windows.Forms;
using Sydevia.Devices;
using log4net;

namespace Sydevia.Devices.ReleModuleLib
{
    public class DrvReleModule : BaseMelvovexDriver, IReleModule
    {
        /// <summary>
        /// GetRegisteredDevices uses this for every entry, because the registry stores only the
        /// port and the address.
        /// </summary>
        public static readonly int DefaultBaudRate = 9600;
        /// <summary>
        /// A shared status flag: each public operation resets it to false first, so it only ever
        /// describes the most recent call.
        /// </summary>
        bool _LastResult;

        public DrvReleModule(DeviceConnectionParams connectionParams) : base(connectionParams)
        {
        }

        public override void SaveCurrentSettings()
        {
            // CreateSubKey opens the key or creates it; for example, port 3 at address 5 writes
            // "COM3" = 3 under Device5, stored as an int so that the (int) cast in
            // GetRegisteredDevices succeeds.
            using (RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\SydeVia\ReleModule\Device" + DeviceAddress.ToString()))
            {
                registryKey.SetValue("COM" + ComPort, ComPort);
            }
        }

        /// <summary>
        /// Takes the address's "DefaultDevice" value as the port; false when the key or the value
        /// is absent.
        /// </summary>
        public override bool LoadDefaultSettings()
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SydeVia\ReleModule\Device" + DeviceAddress.ToString(), false))
            {
                object defDevice = (registryKey != null) ? registryKey.GetValue("DefaultDevice") : null;
                if (defDevice == null)
                    return false;
                // int.Parse is not guarded here, so a non-numeric DefaultDevice value throws to
                // the caller.
                ComPort = int.Parse(defDevice.ToString());
                return true;
            }
        }

        /// <summary>
        /// Any failure here is swallowed so that an address change can still proceed; a value that
        /// is already absent leaves LastResult false.
        /// </summary>
        public override void DeleteCurrentSettings()
        {
            _LastResult = false;
            try
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SydeVia\ReleModule\Device" + DeviceAddress.ToString(), true))
                {
                    if (registryKey != null)
                    {
                        // This records whether the value existed before the delete; DeleteValue
                        // with false does not throw when the value is missing.
                        _LastResult = registryKey.GetValue("COM" + ComPort) != null;
                        registryKey.DeleteValue("COM" + ComPort, false);
                        object defDevice = registryKey.GetValue("DefaultDevice");
                        if (defDevice != null)
                        {
                            // DefaultDevice is removed only when it names this port, compared as
                            // text, so "3" matches port 3.
                            if (defDevice.ToString() == ComPort.ToString())
                                registryKey.DeleteValue("DefaultDevice");
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns null rather than an empty array when nothing is found; if an exception stops the
        /// scan, entries already collected are still returned.
        /// </summary>
        public static DeviceConnectionParams[] GetRegisteredDevices()
        {
            List<DeviceConnectionParams> listResult = new List<DeviceConnectionParams>();
            try
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SydeVia\ReleModule", false))
                {
                    if (registryKey != null)
                    {
                        try
                        {
                            string[] devicesSections = registryKey.GetSubKeyNames();
                            foreach (string section in devicesSections)
                            {
                                // This prefix test ignores case, so a "device5" subkey is also
                                // read.
                                if (section.StartsWith("Device", StringComparison.OrdinalIgnoreCase))
                                {
                                    RegistryKey devSection = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SydeVia\ReleModule\" + section, false);

                                    // Substring(6) drops "Device": "Device12" gives address 12. A
                                    // non-numeric suffix or one above 255 throws, and only the
                                    // outer catch handles it, which ends the whole scan.
                                    byte deviceAddress = byte.Parse(section.Substring(6));

                                    string[] comPorts_values = devSection.GetValueNames();
                                    foreach (string comp in comPorts_values)
                                    {
                                        // Unlike the section test, this prefix check is
                                        // case-sensitive.
                                        if (comp.StartsWith("COM"))
                                        {
                                            try
                                            {
                                                // A value that is not stored as an int fails the
                                                // cast and only that value is skipped.
                                                int comNumber = (int)devSection.GetValue(comp);

                                                DeviceConnectionParams dcp = 
                                                    new DeviceConnectionParams(comNumber, DefaultBaudRate, deviceAddress);

                                                listResult.Add(dcp);
                                            }
                                            catch (InvalidCastException) { }
                                        }
                                    }
                                    devSection.Close();
                                }
                            }
                        }
                        catch (InvalidCastException) { }
                    }
                }
            }
            catch (Exception) { }
            if (listResult.Count <= 0) return null;
            return listResult.ToArray();
        }

        #region IReleModule Members

        /// <summary>
        /// Returns null, not an empty DeviceInfo, when the type query fails or throws.
        /// </summary>
        public DeviceInfo GetDeviceInfo()
        {
            DeviceInfo device = new DeviceInfo();
            try
            {
                _LastResult = false;
                if (GetDeviceType(ref device))
                {
                    _LastResult = true;
                    return device;
                }
            }
            catch { }
            return null;
        }


        public byte SetReleState2(byte ReleData, byte Mask)
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                // Command code 123 carries a two-byte payload of [ReleData, Mask].
                byte cmd = 123;
                byte[] CmdData = new byte[2];
                CmdData[0] = ReleData;
                CmdData[1] = Mask;
                if (DoCommand(cmd, CmdData, ref answer, 0))
                {
                    _LastResult = true;
                    return answer[6];
                }
            }
            catch { }
            // 0 can also be a genuine relay state, so callers must check LastResult to detect
            // failure.
            return 0;
        }

        public byte SetReleState(byte ReleData)
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                byte cmd = 119;
                byte[] CmdData = new byte[1];
                CmdData[0] = ReleData;
                if (DoCommand(cmd, CmdData, ref answer, 0))
                {
                    _LastResult = true;
                    return answer[6];
                }
            }
            catch { }
            return 0;
        }


        public byte GetReleState()
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                if (DoCommand(121, new byte[0], ref answer, 0))
                {
                    _LastResult = true;
                    return answer[6];
                }
            }
            catch { }
            return 0;
        }


        public byte ImpulseRele(byte ReleData, short time)
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                byte cmd = 120;
                byte[] CmdData = new byte[3];
                CmdData[0] = ReleData;
                // The short fills payload bytes 1-2 in machine byte order; on little-endian
                // hardware a time of 500 (0x01F4) is sent as F4 01.
                BitConverter.GetBytes(time).CopyTo(CmdData, 1);
                if (DoCommand(cmd, CmdData, ref answer, 0))
                {
                    _LastResult = true;
                    return answer[6];
                }
            }
            catch { }
            return 0;
        }

        public byte ImpulseRele2(short[] times)
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                byte cmd = 122;
                // The payload is fixed at seven 16-bit slots. With three times, bytes 0-5 are
                // filled and the rest stay zero. More than seven times makes CopyTo throw, which
                // is swallowed, so the method returns 0 and LastResult stays false.
                byte[] CmdData = new byte[14];
                for (int i=0; i < times.Length; i++)
                {
                    BitConverter.GetBytes(times[i]).CopyTo(CmdData, i * 2);
                }
                if (DoCommand(cmd, CmdData, ref answer, 0))
                {
                    _LastResult = true;
                    return answer[6];
                }
            }
            catch { }
            return 0;
        }
        
        #endregion

        #region IDevice Members

        /// <summary>
        /// The explicit IDevice members forward to the inherited implementations.
        /// </summary>
        byte[] IDevice.SendData(byte[] data)
        {
            return SendData(data);
        }

        int IDevice.ComPort
        {
            get 
            {
                return ComPort;
            }
        }

        int IDevice.DeviceAddress
        {
            get 
            {
                return DeviceAddress;
            }
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// Exposes the inherited baud rate publicly to satisfy the interface.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return base.BaudRate;
            }
        }

        public bool LastResult
        {
            get
            {
                return _LastResult;
            }
        }

        public bool Test()
        {
            DeviceInfo device = new DeviceInfo();
            try
            {
                _LastResult = false;
                // Succeeds only when the device reports the name "Power_Interrupter"; LastResult
                // is true only then.
                if(GetDeviceType(ref device) && device.name == "Power_Interrupter")
                {
                    _LastResult = true;
                    return true;
                }
            }
            catch { }
            return false;
        }

        public void ChangeDeviceAddress(byte adr)
        {
            byte[] answer = null;
            try
            {
                _LastResult = false;
                // Command code 4 carries the new address as a one-byte payload; unlike the relay
                // commands, it passes 7 as DoCommand's last argument.
                byte cmd = 4;
                byte[] CmdData = new byte[1];
                CmdData[0] = adr;
                if (DoCommand(cmd, CmdData, ref answer, 7))
                {
                    // This order matters. The delete runs while DeviceAddress still holds the old
                    // value, so it targets the old key, and the save runs after the change, so it
                    // writes under the new one. If DoCommand fails, the registry is left
                    // unchanged.
                    DeleteCurrentSettings();
                    DeviceAddress = adr;
                    SaveCurrentSettings();
                    _LastResult = true;
                }
            }
            catch { }
        }

        #endregion
    }
}

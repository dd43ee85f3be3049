/*
 * Holds the port number, baud rate and device address used to connect to a device, as public
 * fields that either constructor fills or that Init sets again later.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace Sydevia.Devices.Common
{
    [Serializable]
    [ComVisible(true)]
    public class DeviceConnectionParams
    {
        public int PortNumber;
        public int BaudRate;
        public int DeviceAddress;
        /// <summary>
        /// Leaves all three fields at zero until Init is called.
        /// </summary>
        public DeviceConnectionParams()
        {
        }
        public DeviceConnectionParams(int portNumber, int baudRate, int deviceAddress)
        {
            Init(portNumber, baudRate, deviceAddress);
        }
        public void Init(int portNumber, int baudRate, int deviceAddress)
        {
            PortNumber = portNumber;
            BaudRate = baudRate;
            DeviceAddress = deviceAddress;
        }
    }
}

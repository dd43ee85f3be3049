/*
 * Chooses how relay modules are reached: through the shared COM access service when GetService can
 * build a WCFHandler, otherwise directly through DrvReleModule and BaseMelvovexDriver. Each public
 * method branches on whether GetService returns null. Once the static isService flag turns false,
 * it fixes that branch for the rest of the process.
 */
using System;
using System.Collections.Generic;

using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;

namespace Sydevia.Devices.ReleModuleAccessLib
{
    public class ReleModuleAccess
    {
        public const int DEFAULT_ADDRESS = 0x55;

        static WCFHandler _service;

        static bool isService = true;

        public static IReleModule[] GetRegisteredReleModules()
        {
            WCFHandler service = GetService();
            if (service != null)
            {
                return service.GetRegisteredReleModules();
            }
            else
            {
                List<IReleModule> listrelemodules = new List<IReleModule>();
                // A null list from the driver gives an empty array rather than null.
                DeviceConnectionParams[] parms = DrvReleModule.GetRegisteredDevices();
                if (parms != null)
                {
                    foreach (DeviceConnectionParams param in parms)
                        listrelemodules.Add(new DrvReleModule(param));
                }
                return listrelemodules.ToArray();
            }
        }

        public static bool TestConnection(DeviceConnectionParams parms)
        {
            WCFHandler service = GetService();
            if (service != null)
                return service.TestConnection(parms);
            // если отсутствует совместный сервис, то проверка подключения выполняется напрямую через драйвер
            else
            {
                DeviceInfo info = BaseMelvovexDriver.TestConnection(parms.DeviceAddress, parms.PortNumber, DrvReleModule.DefaultBaudRate);
                // True only when the device answers and reports the name Power_Interrupter; a null
                // reply from the driver gives false.
                return info != null && info.name.Equals("Power_Interrupter");
            }
        }

        /// <summary>
        /// While isService is true, each call builds a new WCFHandler, which opens a new client and
        /// probes it. The first construction that throws sets isService to false, and from then on
        /// every caller takes the driver path without retrying.
        /// </summary>
        static WCFHandler GetService()
        {
            if (isService == true)
            {
                try
                {
                    _service = new WCFHandler();
                    isService = true;
                    return _service;
                }
                catch (Exception)
                {
                    isService = false;
                    return null;
                }
            }
            else
                return null;

        }
        
        public static IReleModule Create(DeviceConnectionParams parms)
        {
            WCFHandler service = GetService();
            // если отсутствует совместный сервис, то протокол подключения выполняется в DrvReleModule
            if (service != null)
                return service.Create(parms);
            else
                return new DrvReleModule(parms);
        }
    }
}

// A stand-in for the shared COM-access service (a server that owns the ports and commands the
// boards), not the product: it serves ICOMAccess over basicHttpBinding and hands every call to the
// project's own driver, DrvReleModule, opening the ports in its own current folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Threading;
using ReleModuleAccessLib.WCFCOMAccess;
using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;

namespace ShareCOMAccessService
{
    /// <summary>
    /// Keeps one service instance whose dictionary maps each issued Guid to a driver; Connect and
    /// GetRegisteredDevices add entries, and DoDeviceOperation looks the Guid up, decodes
    /// BinaryFormatter arguments, invokes the named member by reflection and copies the driver's
    /// latest status into the result; Main hosts the instance and then blocks its thread forever.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class COMAccessService : ICOMAccess
    {
        public const string Address = "http://localhost:8733/ShareCOMAccessService";

        readonly Dictionary<Guid, DrvReleModule> _devices = new Dictionary<Guid, DrvReleModule>();

        public Guid[] GetRegisteredDevices(DType type)
        {
            Console.WriteLine("GetRegisteredDevices " + type);
            List<Guid> guids = new List<Guid>();
            DeviceConnectionParams[] parms = type == DType.RELEMODULE ? DrvReleModule.GetRegisteredDevices() : null;
            if (parms != null)
                foreach (DeviceConnectionParams p in parms)
                    guids.Add(Keep(new DrvReleModule(p)));
            return guids.ToArray();
        }

        public Guid Connect(DType type, DeviceConnectionParams parms, bool isSaveSettings)
        {
            Console.WriteLine("Connect " + type);
            DrvReleModule drv = new DrvReleModule(parms);
            if (isSaveSettings)
                drv.SaveCurrentSettings();
            return Keep(drv);
        }

        public bool TestConnection(DType type, DeviceConnectionParams parms)
        {
            Console.WriteLine("TestConnection " + type);
            return new DrvReleModule(parms).Test();
        }

        /// <summary>Calls the driver's public method or property named op.</summary>
        public OperationResult DoDeviceOperation(Guid device, string op, SerializedObject[] _params)
        {
            Console.WriteLine("DoDeviceOperation " + op);
            DrvReleModule drv = _devices[device];
            object[] args = new object[_params == null ? 0 : _params.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = Decode(_params[i]._data);
            MethodInfo method = typeof(DrvReleModule).GetMethod(op);
            object ret = method != null ? method.Invoke(drv, args) : typeof(DrvReleModule).GetProperty(op).GetValue(drv, null);

            OperationResult result = new OperationResult();
            result.isSuccess = drv.LastResult;
            result.ErrorCode = drv.DeviceErrorCode;
            result.ErrorDescription = drv.DeviceErrorCodeDescription;
            result.Sent = drv.SentBytesStr;
            result.Received = drv.ReceivedBytesStr;
            result._ret = Encode(ret);
            // The protocol exceptions are not serializable: their message goes in a plain Exception.
            if (drv.DriverException != null)
                result._exception = Encode(new Exception(drv.DriverException.Message));
            return result;
        }

        Guid Keep(DrvReleModule drv)
        {
            Guid guid = Guid.NewGuid();
            _devices[guid] = drv;
            return guid;
        }

        static byte[] Encode(object value)
        {
            if (value == null)
                return null;
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            return stream.ToArray();
        }

        static object Decode(byte[] data)
        {
            return data == null ? null : new BinaryFormatter().Deserialize(new MemoryStream(data));
        }

        static void Main()
        {
            ServiceHost host = new ServiceHost(new COMAccessService(), new Uri(Address));
            host.AddServiceEndpoint(typeof(ICOMAccess), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("ShareCOMAccessService: " + Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

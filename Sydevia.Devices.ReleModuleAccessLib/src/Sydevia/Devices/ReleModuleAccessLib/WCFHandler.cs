/*
 * Connects to the shared COM access service and moves data across it. WCFHandler opens one
 * COMAccessClient, probes it, and hands that same client to every ReleModuleWrapper it creates.
 * SerializedObjectWrapper packs outgoing arguments with BinaryFormatter. OperationResultWrapper
 * unpacks replies through OperationResultBinder, so only a fixed set of value types and exceptions
 * can be read back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Sydevia.Devices.Common;
using ReleModuleAccessLib.WCFCOMAccess;

namespace Sydevia.Devices.ReleModuleAccessLib
{
    class WCFHandler
    {
        COMAccessClient client;

        /// <summary>
        /// A timeout or communication failure during Open or the probe aborts the client and
        /// rethrows, so GetService sees the constructor fail; other exception types propagate
        /// without Abort.
        /// </summary>
        public WCFHandler()
        {
            try
            {
                client = new COMAccessClient();
                client.Open();
                // сервер может отвечать исключениями только после установления первого соединения
                client.GetRegisteredDevices(DType.CROSSBOARD);
            }
            catch (TimeoutException)
            {
                client.Abort();
                throw;
            }
            catch(System.ServiceModel.CommunicationException)
            {
                client.Abort();
                throw;
            }
        }

        public ReleModuleLib.IReleModule Create(DeviceConnectionParams parms)
        {
            // isSaveSettings is always false here, and the returned GUID is what the wrapper puts
            // in every later operation.
            Guid guid = client.Connect(DType.RELEMODULE, parms, false);
            return new ReleModuleWrapper(guid, client);
        }

        public ReleModuleLib.IReleModule[] GetRegisteredReleModules()
        {
            Guid[] guids = client.GetRegisteredDevices(DType.RELEMODULE);
            System.Collections.Generic.List<ReleModuleLib.IReleModule> listrelemodules;
            listrelemodules = new System.Collections.Generic.List<ReleModuleLib.IReleModule>();
            // Each GUID the service lists becomes a wrapper on the shared client; no device is
            // contacted while building them.
            foreach (Guid guid in guids)
                listrelemodules.Add(new ReleModuleWrapper(guid, client));
            return listrelemodules.ToArray();
        }

        public bool TestConnection(DeviceConnectionParams parms)
        {
            return client.TestConnection(DType.RELEMODULE, parms);
        }

    }

    class SerializedObjectWrapper
    {
        SerializedObject _object;

        public SerializedObjectWrapper(object Data)
        {
            _object = new SerializedObject();
            // Null input leaves _data null instead of serializing anything.
            if (Data != null)
            {
                // сериализация данных
                BinaryFormatter f = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();
                f.Serialize(stream, Data);
                _object._data = stream.ToArray(); 
            }
        }

        public SerializedObject Object
        {
            get { return _object; }
        }
    }

    class OperationResultWrapper
    {
        OperationResult _result;

        public OperationResultWrapper(OperationResult result)
        {
            _result = result;
        }


        /// <summary>
        /// Deserializes afresh on every read, so each access returns a new object; gives null when
        /// the reply has no value.
        /// </summary>
        public Object Ret_Value
        {
            get
            {
                if (_result._ret != null)
                {
                    BinaryFormatter f = new BinaryFormatter();
                    f.Binder = new OperationResultBinder();
                    MemoryStream stream = new MemoryStream(_result._ret);
                    return f.Deserialize(stream);
                }
                else
                    return null;
            }
        }

        public System.Exception DriverException
        {
            get
            {
                if (_result._exception != null)
                {
                    BinaryFormatter f = new BinaryFormatter();
                    f.Binder = new OperationResultBinder();
                    MemoryStream stream = new MemoryStream(_result._exception);
                    return (System.Exception)f.Deserialize(stream);
                }
                else
                    return null;
            }
        }

    }

    /// <summary>
    /// Допускает в ответе сервиса только типы, которые возвращают операции устройства, и исключения из mscorlib
    /// </summary>
    class OperationResultBinder : SerializationBinder
    {
        static readonly Type[] _types = { typeof(bool), typeof(byte), typeof(int), typeof(string), typeof(byte[]), typeof(DeviceInfo) };

        /// <summary>
        /// The binder is consulted for each type in the serialized graph, so nested objects must
        /// pass too.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type names are compared with FullName, so System.Int32 binds to int and
            // System.Byte[] to byte[]; the assembly name is ignored.
            foreach (Type type in _types)
                if (type.FullName == typeName)
                    return type;
            // Any other type must resolve in the assembly that defines Exception and derive from
            // it: System.InvalidOperationException passes, while System.DateTime resolves there
            // but is rejected below.
            Type exception = typeof(Exception).Assembly.GetType(typeName);
            if (exception != null && typeof(Exception).IsAssignableFrom(exception))
                return exception;
            throw new SerializationException("Недопустимый тип в ответе сервиса: " + typeName);
        }
    }

}

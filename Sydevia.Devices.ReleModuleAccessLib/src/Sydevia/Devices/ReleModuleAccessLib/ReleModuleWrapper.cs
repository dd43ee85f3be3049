/*
 * Implements IReleModule on the client side by turning each member into a DoDeviceOperation call
 * on the shared service client, keyed by the device GUID with the member name as the operation
 * string. Arguments go out through SerializeParams. Every reply passes through SetNewResult, which
 * stores success, error code, description and driver exception in fields that LastResult,
 * DeviceErrorCode, DeviceErrorCodeDescription and DriverException then report. The reply value is
 * unpacked by OperationResultWrapper.Ret_Value and cast to the member's return type, so the
 * service must send exactly that boxed type.
 */
using System;
using System.Runtime.CompilerServices;
using ReleModuleAccessLib.WCFCOMAccess;
using Sydevia.Devices.Common;
using Sydevia.Devices.ReleModuleLib;

namespace Sydevia.Devices.ReleModuleAccessLib
{
    class ReleModuleWrapper : IReleModule
    {
        /// <summary>
        /// Identifier the service issued for this device; every operation is addressed by it.
        /// </summary>
        Guid _guid;
        /// <summary>
        /// Client shared with every other wrapper made by the same WCFHandler, so closing or
        /// aborting it affects them all.
        /// </summary>
        COMAccessClient _client;

        /// <summary>
        /// These fields hold the outcome of the most recent operation only and are overwritten by
        /// each SetNewResult.
        /// </summary>
        bool _LastResult = false;
        int ErrorCode;
        string ErrorDescription;
        Exception DrvException = null;

        public ReleModuleWrapper(Guid guid, COMAccessClient client)
        {
            _guid = guid;
            _client = client;
        }

        /// <summary>
        /// Each argument becomes one SerializedObject holding its BinaryFormatter bytes, in the
        /// same order, and a null argument gives an object with null _data. For example,
        /// SetReleState2(3, 255) sends two elements, each the serialized form of a System.Byte.
        /// </summary>
        SerializedObject[] SerializeParams(object[] _params)
        {
            SerializedObject[] param_arr = new SerializedObject[_params.Length];
            for (int i = 0; i < param_arr.Length; i++)
            {
                SerializedObjectWrapper w = new SerializedObjectWrapper(_params[i]);
                param_arr[i] = w.Object;
            }
            return param_arr;
        }

        OperationResultWrapper SetNewResult(OperationResult result)
        {
            // This check runs before any field is touched, so after this throw LastResult and the
            // error properties still describe the previous operation.
            if (result == null)
                throw new Exception("Ошибка взаимодействия с сервисом: получен пустой результат");

            OperationResultWrapper wrapper = new OperationResultWrapper(result);
            this._LastResult = result.isSuccess;
            this.ErrorCode = result.ErrorCode;
            this.ErrorDescription = result.ErrorDescription;
            // DriverException is deserialized here through OperationResultBinder. An exception
            // type the binder rejects makes this call throw after the success flag and error
            // fields are already updated.
            this.DrvException = wrapper.DriverException;

            return wrapper;
        }


        //***IDeviceSettings
        public void DeleteCurrentSettings()
        {
            // Operations without arguments pass null instead of an empty array.
            OperationResult result = _client.DoDeviceOperation(_guid, "DeleteCurrentSettings", null);
            SetNewResult(result);
        }

        public int ComPort
        {
            get
            {
                OperationResult result = _client.DoDeviceOperation(_guid, "ComPort", null);
                OperationResultWrapper wrapper = SetNewResult(result);
                // The unboxing cast needs the service to return a boxed int; a null _ret makes it
                // throw, and a different boxed type throws InvalidCastException.
                return (int)wrapper.Ret_Value;
            }
        }

        public bool LastResult
        {
            // Reflects the isSuccess flag of the last operation sent through this wrapper, and is
            // false before any.
            get { return _LastResult; }
        }

        public void SaveCurrentSettings()
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "SaveCurrentSettings", null);
            SetNewResult(result);
        }

        public bool LoadDefaultSettings()
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "LoadDefaultSettings", null);
            OperationResultWrapper wrapper = SetNewResult(result);
            return (bool)wrapper.Ret_Value;
        }

        //***IErrorController

        public System.Exception DriverException
        {
            get { return DrvException; }
        }

        public int DeviceErrorCode
        {
            get { return ErrorCode; }
        }

        public string DeviceErrorCodeDescription
        {
            get { return ErrorDescription; }
        }

        //***ITimeController

        public DateTime StartTime
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime EndTime
        {
            get { throw new NotImplementedException(); }
        }

        public TimeSpan Duration
        {
            get { throw new NotImplementedException(); }
        }

        public byte[] SentBytes
        {
            get { throw new NotImplementedException(); }
        }

        public byte[] ReceivedBytes
        {
            get { throw new NotImplementedException(); }
        }

        public string SentBytesStr
        {
            get { throw new NotImplementedException(); }
        }

        public string ReceivedBytesStr
        {
            get
            {
                OperationResult result = _client.DoDeviceOperation(_guid, "ReceivedBytesStr", null);
                OperationResultWrapper wrapper = SetNewResult(result);
                // ToString here throws when the reply carries no value, since Ret_Value is then
                // null.
                return wrapper.Ret_Value.ToString();
            }
        }

        //*** PortOpen/Close events
        private PortOpenedDelegate OnPortOpenedDel;
        private PortClosedDelegate OnPortClosedDel;
        public event PortOpenedDelegate OnPortOpened
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnPortOpenedDel += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnPortOpenedDel -= value;
            }
        }

        public event PortClosedDelegate OnPortClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnPortClosedDel += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnPortClosedDel -= value;
            }
        }

        //*** Drv
        public int DeviceAddress
        {
            get
            {
                OperationResult result = _client.DoDeviceOperation(_guid, "DeviceAddress", null);
                OperationResultWrapper wrapper = SetNewResult(result);
                return (int)wrapper.Ret_Value;
            }
          }

        public int BaudRate
        {
            get
            {
                OperationResult result = _client.DoDeviceOperation(_guid, "BaudRate", null);
                OperationResultWrapper wrapper = SetNewResult(result);
                return (int)wrapper.Ret_Value;
            }
        }

        public byte[] SendData(byte[] request)
        {
            // The request array is wrapped in an object array so it travels as one serialized
            // parameter.
            OperationResult result = _client.DoDeviceOperation(_guid, "SendData", SerializeParams(new object[] { request }));
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte[])wrapper.Ret_Value;
        }

        public DeviceInfo GetDeviceInfo()
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "GetDeviceInfo", null);
            OperationResultWrapper wrapper = SetNewResult(result);
            return (DeviceInfo)wrapper.Ret_Value;
        }

        //*** Rele-module functions

        public byte SetReleState2(byte ReleData, byte Mask)
        {
            // Both bytes are boxed and serialized separately, and the reply must deserialize to a
            // byte for the cast to succeed.
            OperationResult result = _client.DoDeviceOperation(_guid, "SetReleState2", SerializeParams(new object[] { ReleData, Mask }));
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte)wrapper.Ret_Value;
        }

        public byte SetReleState(byte ReleData)
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "SetReleState", SerializeParams(new object[] { ReleData }));
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte)wrapper.Ret_Value;

        }

        public byte GetReleState()
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "GetReleState", null);
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte)wrapper.Ret_Value;
        }

        public byte ImpulseRele(byte ReleData, short time)
        {
            // time is a short, so it is sent as System.Int16; the binder applies only to replies,
            // not to these outgoing arguments.
            OperationResult result = _client.DoDeviceOperation(_guid, "ImpulseRele", SerializeParams(new object[] { ReleData, time }));
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte)wrapper.Ret_Value;
        }

        public byte ImpulseRele2(short[] times)
        {
            // The whole short array is one parameter, not one per element.
            OperationResult result = _client.DoDeviceOperation(_guid, "ImpulseRele2", SerializeParams(new object[] { times }));
            OperationResultWrapper wrapper = SetNewResult(result);
            return (byte)wrapper.Ret_Value;
        }

        public void ChangeDeviceAddress(byte adr)
        {
            OperationResult result = _client.DoDeviceOperation(_guid, "ChangeDeviceAddress", SerializeParams(new object[] { adr }));
            // Only the outcome fields are updated; the wrapper keeps the same GUID whatever
            // address the device takes.
            SetNewResult(result);
        }
        public bool Test()
        {
            throw new NotImplementedException();
        }

    }
}

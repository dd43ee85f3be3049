using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;

using Sydevia.Devices.Common;


namespace ReleModuleAccessLib.WCFCOMAccess
{
    [DataContractAttribute(Name = "DType",
        Namespace = "http://schemas.datacontract.org/2004/07/Sydevia.Devices.ShareCOMAccessService")]
    public enum DType : int
    {
        [EnumMember]
        NONE = 0,
        [EnumMember]
        CROSSBOARD,
        [EnumMember]
        RELEMODULE
    }

 
    [ServiceContract(Namespace = "http://ShareCOMAccessService", ConfigurationName = "WCFCOMAccess.ICOMAccess")]
    public interface ICOMAccess
    {
        [OperationContract]
        Guid[] GetRegisteredDevices(DType type);

        [OperationContract]
        Guid Connect(DType type, DeviceConnectionParams parms, bool isSaveSettings);

        [OperationContract]
        bool TestConnection(DType type, DeviceConnectionParams parms);

        [OperationContract]
        OperationResult DoDeviceOperation(Guid device, string op, SerializedObject[] _params);

    }

    [DataContractAttribute(Name = "SerializedObject",
        Namespace = "http://schemas.datacontract.org/2004/07/Sydevia.Devices.ShareCOMAccessService", IsReference = false)]
    [Serializable]
    public class SerializedObject : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {

        [NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private byte[] _dataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public byte[] _data
        {
            get
            {
                return this._dataField;
            }
            set
            {
                if ((object.ReferenceEquals(this._dataField, value) != true))
                {
                    this._dataField = value;
                    this.RaisePropertyChanged("_data");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name = "OperationResult",
        Namespace = "http://schemas.datacontract.org/2004/07/Sydevia.Devices.ShareCOMAccessService", IsReference = false)]
    [Serializable]
    public class OperationResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {

        [NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private int ErrorCodeField;

        private string ErrorDescriptionField;

        private string ReceivedField;

        private string SentField;

        private byte[] _exceptionField;

        private byte[] _retField;

        private bool isSuccessField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public int ErrorCode
        {
            get
            {
                return this.ErrorCodeField;
            }
            set
            {
                if ((this.ErrorCodeField.Equals(value) != true))
                {
                    this.ErrorCodeField = value;
                    this.RaisePropertyChanged("ErrorCode");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public string ErrorDescription
        {
            get
            {
                return this.ErrorDescriptionField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ErrorDescriptionField, value) != true))
                {
                    this.ErrorDescriptionField = value;
                    this.RaisePropertyChanged("ErrorDescription");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public string Received
        {
            get
            {
                return this.ReceivedField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ReceivedField, value) != true))
                {
                    this.ReceivedField = value;
                    this.RaisePropertyChanged("Received");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public string Sent
        {
            get
            {
                return this.SentField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SentField, value) != true))
                {
                    this.SentField = value;
                    this.RaisePropertyChanged("Sent");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public byte[] _exception
        {
            get
            {
                return this._exceptionField;
            }
            set
            {
                if ((object.ReferenceEquals(this._exceptionField, value) != true))
                {
                    this._exceptionField = value;
                    this.RaisePropertyChanged("_exception");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public byte[] _ret
        {
            get
            {
                return this._retField;
            }
            set
            {
                if ((object.ReferenceEquals(this._retField, value) != true))
                {
                    this._retField = value;
                    this.RaisePropertyChanged("_ret");
                }
            }
        }

        [DataMemberAttribute(IsRequired = true)]
        public bool isSuccess
        {
            get
            {
                return this.isSuccessField;
            }
            set
            {
                if ((this.isSuccessField.Equals(value) != true))
                {
                    this.isSuccessField = value;
                    this.RaisePropertyChanged("isSuccess");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class COMAccessClient : System.ServiceModel.ClientBase<ICOMAccess>, ICOMAccess
    {
        public COMAccessClient()
        {
        }

        public COMAccessClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public COMAccessClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public COMAccessClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public COMAccessClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.Guid[] GetRegisteredDevices(DType type)
        {
            return base.Channel.GetRegisteredDevices(type);
        }
        
        public System.Guid Connect(DType type, DeviceConnectionParams parms, bool isSaveSettings)
        {
            return base.Channel.Connect(type, parms, isSaveSettings);
        }

        public bool TestConnection(DType type, DeviceConnectionParams parms)
        {
            return base.Channel.TestConnection(type, parms);
        }

        public OperationResult DoDeviceOperation(Guid device, string op, SerializedObject[] _params)
        {
            return base.Channel.DoDeviceOperation(device, op, _params);
        }

    }
}

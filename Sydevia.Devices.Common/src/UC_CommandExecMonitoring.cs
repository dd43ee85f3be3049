/*
 * Shows the outcome of the attached driver's last command. Each time the driver raises
 * OnPortClosed, the control copies its error code, error description, exception message, duration
 * and sent and received bytes into read-only text boxes. When the command failed, it also logs
 * these values. Setting Driver moves the subscription from the old driver to the new one.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace Sydevia.Devices.Common
{
    public partial class UC_CommandExecMonitoring : UserControl
    {
        public UC_CommandExecMonitoring()
        {
            _Driver = null;
            // Created once so that each event reuses the same delegate through Invoke.
            _OnPortClosedHandler = new MethodInvoker(_OnPortClosed);
            InitializeComponent();
        }


        #region Реализация события OnPortClosed драйвера

        private MethodInvoker _OnPortClosedHandler;

        private void _OnPortClosed()
        {
            tbDeviceErrorCode.Text = Driver.DeviceErrorCode.ToString();
            tbDeviceErrorCodeDescription.Text = Driver.DeviceErrorCodeDescription;
            tbDriverExceptionMessage.Text = Driver.DriverException == null ? "Ошибок нет" : Driver.DriverException.Message;
            tbDuration.Text = Driver.Duration.TotalMilliseconds.ToString();
            tbSentBytes.Text = Driver.SentBytesStr;
            tbReceivedBytes.Text = Driver.ReceivedBytesStr;
            if (Driver.DeviceErrorCode != 0 || Driver.DriverException != null)
            {
                if (Driver.DeviceErrorCode != 0)
                    _logger.Debug(Driver.DeviceErrorCodeDescription);
                if (Driver.DriverException != null)
                    _logger.Debug(Driver.DriverException.Message);
                _logger.Debug("---> " + Driver.SentBytesStr);
                _logger.Debug("<--- " + Driver.ReceivedBytesStr);
            }
        }
        #endregion
        #region Реализация свойства Driver
        private ICommandExecutionController _Driver;
        public ICommandExecutionController Driver
        {
            get { return _Driver; }
            set
            {
                // Unsubscribing first stops the old driver from updating this control; assigning
                // null only detaches.
                if (_Driver != null) _Driver.OnPortClosed -= new PortClosedDelegate(_Driver_OnPortClosed);
                _Driver = value;
                if (_Driver != null) _Driver.OnPortClosed += new PortClosedDelegate(_Driver_OnPortClosed);
            }
        }

        void _Driver_OnPortClosed()
        {
            // Invoke runs the update on the control's UI thread and blocks the driver's thread
            // until it finishes.
            this.Invoke(_OnPortClosedHandler);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Clearing Driver removes the event subscription before disposal.
            Driver = null;
            base.Dispose();
        }

        #endregion

        private log4net.ILog _logger = log4net.LogManager.GetLogger("SerialDevice");
    }
}

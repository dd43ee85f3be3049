/*
 * Implements the serial-port side of a device driver that uses a framed request/reply protocol.
 * Each request frame starts with 0x02 and carries an attempt byte, the device address, a length
 * and a command, and ends with an XOR checksum. DoCommand, SendData and GetDeviceType each open
 * the port, write, wait through _Sleep, read, and close the port in a finally block; they store
 * any caught exception in _DriverException instead of throwing. Opening the port raises
 * OnPortOpened, which the constructor wires to reset the start time and the sent/received logs,
 * and the port wrapper's write and read notifications append to those logs. The static
 * TestConnection overloads run the same device-type query on a new SerialPort without touching any
 * instance state.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

[assembly: log4net.Config.XmlConfigurator(Watch = true)]
namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Subclasses supply the settings persistence through the three abstract members; the serial
    /// exchange, error recording and timing trace are implemented here.
    /// </summary>
    public abstract class BaseMelvovexDriver :	IDeviceSettings,
                                            ICommandExecutionController,
                                            IErrorController,
                                            ITimeController
    {
        #region Device Command
        /// <summary>
        /// Both GetDeviceType and TestConnection place this byte at index 4 and fold it into the
        /// XOR checksum.
        /// </summary>
        private const byte CMD_GET_DEVICE_TYPE = 0x01;	// der Typ des ECRs
        #endregion

        #region Variables
        /// <summary>
        /// All three values are milliseconds: read and write go to the serial port's timeouts, and
        /// the waiting timeout is the pause between writing a request and reading its reply.
        /// </summary>
        public const int DefaultReadTimeout = 500;
        public const int DefaultWriteTimeout = 500;
        public const int DefaultWaitingTimeout = 150;
        /// <summary>
        /// Used when the connection parameters give a baud rate of 0, and by the TestConnection
        /// overloads that take no baud rate.
        /// </summary>
        public static readonly int DefaultBaudRate = 115200;
        private int		   _deviceAddress;
        private int		   _comPort;
        /// <summary>
        /// Read by _OpenPort on every open, so a change takes effect with the next command.
        /// </summary>
        public  int        BaudRate;
        /// <summary>
        /// Created on the first _OpenPort and then reused, so its read and write handlers are
        /// attached only once.
        /// </summary>
        protected SerialPortWrapper _Port;
        /// <summary>
        /// Sent as byte 1 of every request built by _PrepareCommand or GetDeviceType and starts at
        /// 0. It advances by one only after a reply whose error code is 0, and the byte cast wraps
        /// it from 255 to 0.
        /// </summary>
        protected byte     _attemptNumber;
        #endregion

        #region Properties
        /// <summary>
        /// Written into frames as a single byte through a (byte) cast at index 2.
        /// </summary>
        public int DeviceAddress
        {
            get
            {
                return _deviceAddress;
            }
            set
            {
                _deviceAddress = value;
            }
        }

        /// <summary>
        /// Turned into a port name on each _OpenPort by prefixing "COM", so 3 becomes "COM3".
        /// </summary>
        public int ComPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                _comPort = value;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// No port is opened here. Subscribing its own handlers to OnPortOpened and OnPortClosed
        /// makes every open reset the trace and every close stamp EndTime.
        /// </summary>
        protected BaseMelvovexDriver(DeviceConnectionParams connectionParams)
        {
            _comPort          = connectionParams.PortNumber;
            _deviceAddress    = connectionParams.DeviceAddress;
            if (connectionParams.BaudRate != 0)
            {
                BaudRate = connectionParams.BaudRate;
            }
            else
            {
                BaudRate = DefaultBaudRate;
            }
            OnPortOpened += new PortOpenedDelegate(_Port_OnPortOpened);
            OnPortClosed += new PortClosedDelegate(_Port_OnPortClosed);
        }
        #endregion

        public abstract void SaveCurrentSettings();
        public abstract bool LoadDefaultSettings();
        public abstract void DeleteCurrentSettings();

        #region ICommandExecutionControler Members
        /// <summary>
        /// Holds the last exception caught by DoCommand, SendData or GetDeviceType, and is cleared
        /// at the start of each _OpenPort, so it reflects only the most recent exchange.
        /// </summary>
        protected  Exception	  _DriverException	= null;
        /// <summary>
        /// Holds byte 5 of the last reply that passed its checks, and is reset to 0 when the port
        /// opens.
        /// </summary>
        protected  int			  _DeviceErrorCode	= 0;
        #endregion

        #region Internal methods
        /// <summary>
        /// _DoCommand and every direct read or write need this to have run first. It clears the
        /// error state and configures 8 data bits, no parity, one stop bit and the default
        /// timeouts.
        /// </summary>
        protected void _OpenPort() // Port öffnen
        {
            _DriverException = null;
            _DeviceErrorCode = 0;
            if (_Port == null)
            {
                _Port = new SerialPortWrapper();
                _Port.OnRead += new SerialPortWrapper.ReadDelegate(_Port_OnRead);
                _Port.OnWrite += new SerialPortWrapper.WriteDelegate(_Port_OnWrite);
            }
            
            _Port.PortName = "COM" + ComPort;
            _Port.BaudRate	  = BaudRate;
            _Port.Parity	  = Parity.None;
            _Port.DataBits	  = 8;
            _Port.StopBits	  = StopBits.One;

            _Port.WriteTimeout = DefaultWriteTimeout;
            _Port.ReadTimeout  = DefaultReadTimeout;
            
            // Tries to open the port up to three times with a 2 ms pause between tries; the third
            // failure is rethrown to the caller.
            for (int i = 1; i <= 3; i++)
            {
                try
                {
                    _Port.Open();
                }
                catch
                {
                    if (i == 3)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(2);
                    continue;
                }
                break;
            }

            // Raised only after a successful open. The constructor's handler creates the log
            // streams here, and this has to happen before any write reaches _Port_OnWrite.
            if (mPortOpened != null)
            {
                mPortOpened();
            }
        }

        /// <summary>
        /// Close failures are swallowed, so calling this from the finally blocks never replaces an
        /// exception already caught; OnPortClosed is raised either way and sets EndTime.
        /// </summary>
        protected void _ClosePort() // Port schließen
        {
            try
            {
                _Port.Close();  
            }
            catch
            {
            }

            if (mPortClosed != null)
                mPortClosed();
        }

        /// <summary>
        /// Allocates the whole frame of 6 + _len bytes and fills the first five; the caller copies
        /// the data to index 5 onward and writes the checksum into the last byte. Example: a 2-byte
        /// payload gives an 8-byte frame with length byte 3, the command plus two data bytes.
        /// </summary>
        protected byte[] _PrepareCommand(byte _command, int _len)
        {
            byte[] _cmd = new byte[6  + _len];  // Befehl
            _cmd[0]     = 0x02;                    // Befehl_Nr
            _cmd[1]     = _attemptNumber;          // Paßwort
            _cmd[2]     = (byte)DeviceAddress;     // Aderss
            _cmd[3]     = (byte)(1 + _len);        // CMD + _data.Length
            _cmd[4]     = _command;                // CMD
            return _cmd;
        }

        /// <summary>
        /// Needs the port already open and lets exceptions propagate to the caller. Returns true
        /// only when reply byte 5, the device error code, is 0.
        /// </summary>
        protected bool _DoCommand(byte _command, byte[] _data, out byte[] _rsp, int length)
        {
            bool		result	= true;

            _rsp	= null;
            
            // Befehl vorbereiten:
            byte[] _cmd = _PrepareCommand(_command, _data.Length);

            // die ganze Daten kopieren:
            Array.Copy(_data, 0, _cmd, 5, _data.Length);
            // The checksum is computed by Utils.XOR from index 1, so it covers every byte after
            // the leading 0x02, and it goes into the final byte.
            _cmd[_cmd.Length - 1]	= Utils.XOR(_cmd, 1, _cmd.Length - 2);

            // sende Befehl:
            _Port.Write(_cmd, 0, _cmd.Length);
            
            // Antwort Prüfen
            _Sleep();
            // A nonzero length demands a reply of exactly that size, or MessageSizeException is
            // thrown. A length of 0 accepts whatever size one Read returns.
            if(length != 0)
            {
                _rsp = new byte[length];

                byte[] _buffer;

                if (_Port.Read(out _buffer) == _rsp.Length)
                {

                    Array.Copy(_buffer, _rsp, _rsp.Length);

                    // Checks the reply with the same rule as the request: XOR from index 1,
                    // compared with the last byte.
                    byte _crc = Utils.XOR(_rsp, 1, _rsp.Length - 2);

                    if (_crc != (_rsp[_rsp.Length - 1]))
                    {
                        throw new CRCException();
                    }
                }
                else
                {
                    throw new MessageSizeException();
                }
            }
            else
            {
                byte[] _buffer;
                int _readCount = _Port.Read(out _buffer);//dem Host wird nicht bekannt, wie viele Bytes im Antwort standen.
                _rsp = new byte[_readCount];
                Array.Copy(_buffer, _rsp, _rsp.Length);

                byte _crc = Utils.XOR(_rsp, 1, _rsp.Length - 2);

                if (_crc != (_rsp[_rsp.Length - 1]))
                {
                    throw new CRCException();
                }
            }
            // Fehler setzen
            _DeviceErrorCode = _rsp[5];

            // Only a reply with error code 0 advances the attempt byte, so the next request after
            // a refused one carries the same value.
            _attemptNumber = (byte)((_DeviceErrorCode == 0)? _attemptNumber + 1 : _attemptNumber);

            if (_DeviceErrorCode != 0)
            {
                result	= false;
            }
            else
            {
                result	= true;
            }

            return result;
        }

        /// <summary>
        /// Sends the request exactly as given, with no framing or checksum, and returns the bytes
        /// from one Read after the wait. On any exception it returns null with DriverException set,
        /// and the port is closed in every case.
        /// </summary>
        public byte[] SendData(byte[] request)
        {
            try
            {
                _OpenPort();
                _Port.Write(request, 0, request.Length);
                _Sleep();
                byte[] _buffer;
                int _readLen = _Port.Read(out _buffer);
                byte[] _Result = new byte[_readLen];
                Array.Copy(_buffer, _Result, _readLen);
                return _Result;
            }
            catch (Exception ex)
            {
                _DriverException = ex;
            }
            finally
            {
                _ClosePort();
            }

            return null;
        }

        /// <summary>
        /// Owns the port lifetime around _DoCommand: it opens the port, runs the exchange and
        /// closes in finally. False means either a nonzero device error code (DeviceErrorCode) or a
        /// caught exception (DriverException); the open clears the latter, so only one of them is
        /// set by this call.
        /// </summary>
        protected bool DoCommand(byte _command, byte[] _data, ref byte[] _rsp, int length)
        {
            bool	result	= true;
            _rsp = null;

            try
            {
                _OpenPort();
                
                result = _DoCommand(_command, _data, out _rsp, length);

            }
            catch(Exception ex)
            {
                _DriverException	= ex;
                result				= false;
            }
            finally
            {
                _ClosePort();
            }
            return result;
        }
        #endregion

        #region Device Specific Methods
        
        /// <summary>
        /// Builds the 6-byte request by hand with no payload and reads the reply in two steps.
        /// Returns true once the size and checksum checks pass, even when the device error code is
        /// nonzero. di stays null unless the checksum matched, and any exception gives false with
        /// DriverException set.
        /// </summary>
        public bool GetDeviceType(ref DeviceInfo di)
        {
            bool _Result = true;
            di = null;
            try
            {
                _OpenPort();

                /////////////////// SEND \\\\\\\\\\\\\\\\\\\\
                byte[] _buffer = new byte[]{0x02, 0x00, 0x00, 0x01, 	    
                                                   CMD_GET_DEVICE_TYPE, 0x00};

                // Paßwort
                _buffer[1] = _attemptNumber;
                //Adresse
                _buffer[2] = (byte)DeviceAddress;

                // CRC
                _buffer[5] = (byte)(_attemptNumber ^ DeviceAddress ^ 0x01 ^ CMD_GET_DEVICE_TYPE);

                // Byte 5 is the XOR of bytes 1 to 4, the same rule _DoCommand applies through
                // Utils.XOR.
                _Port.Write(_buffer, 0, 6);

                _Sleep();
                ///////////////// RECEIVE \\\\\\\\\\\\\\\\\\
                //Read Dev Reply
                _buffer = new byte[4];
                if (_Port.Read(_buffer, 0, 4) == 4)
                {
                    // Byte 3 of the header gives a length N, and the full reply is N + 5 bytes:
                    // the 4 header bytes, N more bytes and a trailing checksum. Example: N = 30
                    // gives 35 bytes, the second Read fills indices 4 to 34, and the checksum sits
                    // at index 34.
                    byte[] _resp = new byte[_buffer[3] + 5];

                    _resp[0] = _buffer[0];
                    _resp[1] = _buffer[1];
                    _resp[2] = _buffer[2];
                    _resp[3] = _buffer[3];

                    // One Read has to return all N + 1 remaining bytes; a shorter read counts as a
                    // size error.
                    if (_Port.Read(_resp, 4, _buffer[3] + 1) == _buffer[3] + 1)
                    {
                        //Check Dev Reply crc
                        byte crc_rsp = Utils.XOR(_resp, 1, _buffer[3] + 3);
                        if (crc_rsp == _resp[_buffer[3] + 4])
                        {
                            // Uses the same error-code and attempt-byte rule as _DoCommand.
                            _DeviceErrorCode = _resp[5];
                            _attemptNumber = (byte)(_DeviceErrorCode == 0 ? _attemptNumber + 1 : _attemptNumber);
                            di = new DeviceInfo();
                            
                            // Fixed-position fields occupy indices 6 to 22, so a reply with fewer
                            // bytes throws inside the try and yields false.
                            di.type					= _resp[6];
                            di.subType				= _resp[7];
                            di.protocolVersion		= _resp[8];
                            di.protocolSubVersion	= _resp[9];
                            di.firmwareVersion		= _resp[10];
                            di.firmwareSubVersion	= _resp[11];
                            di.firmwareDay			= _resp[12];
                            di.firmwareMonth		= _resp[13];
                            di.firmwareYear			= _resp[14];

                            di.serialNumber[0]	= _resp[15];
                            di.serialNumber[1]	= _resp[16];
                            di.serialNumber[2]	= _resp[17];
                            di.serialNumber[3]	= _resp[18];
                            di.serialNumber[4]	= _resp[19];
                            di.serialNumber[5]	= _resp[20];
                            di.serialNumber[6]	= _resp[21];
                            di.serialNumber[7]	= _resp[22];

                            // The name runs from index 23 to the byte before the checksum (index N
                            // + 3) and stops early at a zero byte; each byte becomes one char.
                            // With N = 30 that gives at most 11 characters, from indices 23 to 33.
                            for (int i = 0; i < _buffer[3] - 19; i++)
                            {
                                if (_resp[i + 23] == 0) 
                                    break;
                                di.name = di.name + (char)_resp[i + 23];
                            }

                        }
                        else
                        {
                            throw new CRCException();
                        }
                    }
                    else
                    {
                        throw new MessageSizeException();
                    }
                }
                else
                {
                    throw new MessageSizeException();
                }
            }
            catch (Exception ex)
            {
                _DriverException = ex;
                _Result = false;
            }
            finally
            {
                _ClosePort();
            }
            return _Result;
        }
        /// <summary>
        /// Метод ожидания ответа от устройства, используется для
        /// того чтобы совершенная операция успевала выполнятся 
        /// контроллером    
        /// </summary>
        protected virtual void _Sleep()
        {
            // Every exchange in this class calls this between writing and reading, except
            // TestConnection, which sleeps directly. Subclasses can override it to change the
            // pause.
            Thread.Sleep(DefaultWaitingTimeout);
        }
        #endregion

        #region ICommandExecutionControler Members

        public Exception DriverException
        {
            get
            {
                return _DriverException;
            }
        }

        /// <summary>
        /// The setter lets callers overwrite the code, which then changes
        /// DeviceErrorCodeDescription; the next port open resets it to 0.
        /// </summary>
        public int DeviceErrorCode
        {
            get
            {
                return _DeviceErrorCode;
            }
            set
            {
                _DeviceErrorCode = value;
            }
        }
        #endregion

        #region ErrorController Members

        public string DeviceErrorCodeDescription
        {
            get
            {
                return BaseMelvovexDriver.GetDeviceErrorCodeDescription(DeviceErrorCode);
            }
        }
        /// <summary>
        /// Looks up the resource key "ErrorCode" followed by the decimal code, so 5 becomes
        /// "ErrorCode5". ResourceManager.GetString returns null when no such key exists.
        /// </summary>
        public static string GetDeviceErrorCodeDescription(int deviceErrorCode)
        {
            return Resource1.ResourceManager.GetString("ErrorCode" + deviceErrorCode);
        }
        #endregion

        #region TimeController Members

        /// <summary>
        /// Set together with _EndTime when the port opens; only _EndTime moves on close. Duration
        /// therefore spans the last open-to-close session and is zero while the port is open.
        /// </summary>
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
        }

        private DateTime _EndTime;
        public DateTime EndTime
        {
            get
            {
                return _EndTime;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return EndTime - StartTime;
            }
        }
        #region Sent and Received Bytes
        /// <summary>
        /// Closed and replaced on every port open, so SentBytes holds only the last session's
        /// writes.
        /// </summary>
        private MemoryStream _SentBytesStream;
        public byte[] SentBytes
        {
            get
            {
                return _SentBytesStream.ToArray();
            }
        }

        private MemoryStream _ReceivedBytesStream;
        public byte[] ReceivedBytes
        {
            get
            {
                return _ReceivedBytesStream.ToArray();
            }
        }

        /// <summary>
        /// A hex text log kept aligned column by column with _ReceivedBytesStr through the padding
        /// in the write and read handlers.
        /// </summary>
        private string _SentBytesStr;
        public string SentBytesStr
        {
            get
            {
                return _SentBytesStr;
            }
        }

        private string _ReceivedBytesStr;
        public string ReceivedBytesStr
        {
            get
            {
                return _ReceivedBytesStr;
            }
        }
        #endregion
        #endregion

        #region Serial port notifications
        /// <summary>
        /// Explicit add and remove accessors keep the handlers in private fields, which _OpenPort
        /// and _ClosePort invoke after a null check.
        /// </summary>
        private PortOpenedDelegate mPortOpened;
        public  event PortOpenedDelegate OnPortOpened
        {
            add 
            {
                mPortOpened += value;
            }
            remove
            {
                mPortOpened -= value;
            }
        }

        private PortClosedDelegate mPortClosed;
        public  event PortClosedDelegate OnPortClosed
        {
            add 
            {
                mPortClosed += value;
            }
            remove
            {
                mPortClosed -= value;
            }
        }
        #endregion

        #region Sent and Received Bytes
        /// <summary>
        /// For each written byte, appends two hex digits and a space to the sent text and three
        /// spaces to the received text, so both strings grow by 3 characters per byte. Example:
        /// writing 02 0A gives sent "02 0A " and six spaces in received. The loop stops at the end
        /// of the buffer.
        /// </summary>
        void _Port_OnWrite(byte[] buffer, int offset, int count)
        {
            int max = (offset + count > buffer.Length) ? buffer.Length : offset + count;
            for (int i = offset; i < max; i++)
            {
                _SentBytesStr += buffer[i].ToString("X2") + " ";
                _ReceivedBytesStr += "   ";
            }
            _SentBytesStream.Write(buffer, offset, count);
            
        }

        /// <summary>
        /// Mirrors _Port_OnWrite, but uses readCount, the number of bytes actually read, instead of
        /// the requested count.
        /// </summary>
        void _Port_OnRead(byte[] buffer, int offset, int count, int readCount)
        {
            int max = (offset + readCount > buffer.Length) ? buffer.Length : offset + readCount;
            for (int i = offset; i < max; i++)
            {
                _ReceivedBytesStr += buffer[i].ToString("X2") + " ";
                _SentBytesStr += "   ";
            }
            _ReceivedBytesStream.Write(buffer, offset, readCount);
            
        }
        #endregion

        #region Serial port notification handlers
        /// <summary>
        /// Starts a new trace: both times are set to now, both strings are emptied, and the
        /// previous streams are closed and replaced with new ones of initial capacity 64.
        /// </summary>
        private void _Port_OnPortOpened()
        {
            _StartTime		= _EndTime = System.DateTime.Now;
            _SentBytesStr = _ReceivedBytesStr = string.Empty;
            if (_ReceivedBytesStream != null)
                _ReceivedBytesStream.Close();
            if (_SentBytesStream != null)
                _SentBytesStream.Close();
            _ReceivedBytesStream = new MemoryStream(64);
            _SentBytesStream = new MemoryStream(64);
        }

        private void _Port_OnPortClosed()
        {
            _EndTime	= System.DateTime.Now;
        }
        #endregion

        #region Test Connection
        /// <summary>
        /// Both int overloads build the port name as "COM" plus the number; overloads without a
        /// baud rate use DefaultBaudRate.
        /// </summary>
        public static DeviceInfo TestConnection(int deviceAddress, int comPort)
        {
            return BaseMelvovexDriver.TestConnection(deviceAddress, "COM" + comPort);
        }

        public static DeviceInfo TestConnection(int deviceAddress, string portName)
        {
            return BaseMelvovexDriver.TestConnection(deviceAddress, portName, BaseMelvovexDriver.DefaultBaudRate);
        }

        public static DeviceInfo TestConnection(int deviceAddress, int comPort, int Baudrate)
        {
            return BaseMelvovexDriver.TestConnection(deviceAddress, "COM" + comPort, Baudrate);
        }

        /// <summary>
        /// Uses a new SerialPort instead of the wrapper, so it raises no events, logs nothing and
        /// leaves the attempt byte alone. The request carries a fixed attempt byte of 0x01 and an
        /// XOR checksum over bytes 1 to 4. Returns a DeviceInfo only when the sizes and checksum
        /// match; any other outcome, including an exception, gives null. The device error code is
        /// never examined.
        /// </summary>
        public static DeviceInfo TestConnection(int deviceAddress, string portName, int BaudRate)
        {
            SerialPort _Port = null;
            DeviceInfo _Result = null;
            try
            {
                byte[] _Buffer;
                int _ReadCount;

                _Port = new SerialPort(portName, BaudRate, Parity.None, 8, StopBits.One);
                _Port.WriteTimeout = DefaultWriteTimeout;
                _Port.ReadTimeout = DefaultReadTimeout;
                _Port.Open();
                /////////////////// SEND \\\\\\\\\\\\\\\\\\\\
                _Port.Write(new byte[]{0x02, 0x01, (byte)deviceAddress, 0x01, CMD_GET_DEVICE_TYPE, 
                                         (byte)(0x01 ^ deviceAddress ^ 0x01 ^ CMD_GET_DEVICE_TYPE)}, 0, 6);

                Thread.Sleep(DefaultWaitingTimeout);
                ///////////////// RECEIVE \\\\\\\\\\\\\\\\\\
                //Read Dev Reply
                _Buffer = new byte[4];
                _ReadCount = _Port.Read(_Buffer, 0, 4);
                if (_ReadCount == 4)
                {
                    byte[] _Response = new byte[_Buffer[3] + 5];

                    _Response[0] = _Buffer[0];
                    _Response[1] = _Buffer[1];
                    _Response[2] = _Buffer[2];
                    _Response[3] = _Buffer[3];

                    if (_Port.Read(_Response, 4, _Buffer[3] + 1) == _Buffer[3] + 1)
                    {
                        //Check Dev Reply crc
                        byte crc_rsp = Utils.XOR(_Response, 1, _Buffer[3] + 3);
                        // More than 22 bytes means N is at least 18, so every fixed field index up
                        // to 22 exists before parsing starts.
                        if (_Response.Length > 22 && crc_rsp == _Response[_Buffer[3] + 4])
                        {
                            _Result = new DeviceInfo();
                            _Result.type = _Response[6];
                            _Result.subType = _Response[7];
                            _Result.protocolVersion = _Response[8];
                            _Result.protocolSubVersion = _Response[9];
                            _Result.firmwareVersion = _Response[10];
                            _Result.firmwareSubVersion = _Response[11];
                            _Result.firmwareDay = _Response[12];
                            _Result.firmwareMonth = _Response[13];
                            _Result.firmwareYear = _Response[14];

                            _Result.serialNumber[0] = _Response[15];
                            _Result.serialNumber[1] = _Response[16];
                            _Result.serialNumber[2] = _Response[17];
                            _Result.serialNumber[3] = _Response[18];
                            _Result.serialNumber[4] = _Response[19];
                            _Result.serialNumber[5] = _Response[20];
                            _Result.serialNumber[6] = _Response[21];
                            _Result.serialNumber[7] = _Response[22];

                            for (int i = 0; i < _Buffer[3] - 19; i++)
                            {
                                if (_Response[i + 23] == 0)
                                    break;
                                _Result.name = _Result.name + (char)_Response[i + 23];
                            }

                        }
                    }
                }
            }
            catch
            {
                _Result = null;
            }
            finally
            {
                // Close errors are ignored, including the one raised when _Port is still null
                // because construction failed.
                try
                {
                    _Port.Close();
                }
                catch
                {
                }
            }

            return _Result;
        }
        #endregion
    }
}

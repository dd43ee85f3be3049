/*
 * Extends the serial port so that writes and reads done through it are reported to subscribers,
 * and adds a framed read for the device protocol. Write, Read and ReadByte hide the base methods,
 * call them, and then raise OnWrite or OnRead with the bytes that were moved. Read(out byte[])
 * uses PortReading to collect one frame. PortReading skips to an STX byte and takes three header
 * bytes, the last of which gives the payload length. It then takes the payload and a checksum byte
 * and verifies the checksum. Calls made through a SerialPort-typed reference reach the base
 * methods and raise no events.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace Sydevia.Devices.Common
{
    public class SerialPortWrapper: SerialPort
    {
        #region OnWrite

        /// <summary>
        /// Handlers receive the caller's buffer, offset and count of the bytes just written.
        /// </summary>
        public delegate void WriteDelegate(byte[] buffer, int offset, int count);
        private WriteDelegate _onWrite;
        public event WriteDelegate OnWrite
        {
            // Synchronized locks on the instance, so adds and removes from different threads do
            // not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onWrite += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onWrite -= value; }
        }

        #endregion

        #region OnRead

        /// <summary>
        /// readCount is the number of bytes actually read, which can be less than count.
        /// </summary>
        public delegate void ReadDelegate(byte[] buffer, int offset, int count, int readCount);
        private ReadDelegate _onRead;
        public event ReadDelegate OnRead
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onRead += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onRead -= value; }
        }

        #endregion
        public SerialPortWrapper()
            : base()
        {
        }
        #region Write
        /// <summary>
        /// The event fires only after base.Write returns, so a write that throws is not reported.
        /// </summary>
        public new void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot leave a null to invoke.
            WriteDelegate onWrite = _onWrite;
            if (onWrite != null)
                onWrite(buffer, offset, count);
        }
        #endregion
        #region Read

        public new int Read(byte[] buffer, int offset, int count)
        {
            int readCount = base.Read(buffer, offset, count);
            ReadDelegate onRead = _onRead;
            if (onRead != null)
                onRead(buffer, offset, count, readCount);
            return readCount;
        }

        /// <summary>
        /// Returns the frame length; buffer is 1024 bytes and only its first total bytes hold the
        /// frame. When no checksum byte could be read, PortReading returns false and this becomes
        /// the (300) exception.
        /// </summary>
        public int Read(out byte[] buffer)
        {
            int total;
            if (PortReading(out buffer, out total))
            {
                ReadDelegate onRead = _onRead;
                if (onRead != null)
                    onRead(buffer, 0, total, total);
                return total;
            }
            else
                throw new Exception("Ошибка чтения данных(300)");
        }
        #endregion
        /// <summary>
        /// Example with payload length 2: STX at index 0, two bytes, the length byte 2 at index 3,
        /// payload at 4 and 5, checksum at 6, so bcount is 7. A missing STX, short header or short
        /// payload each throws, and a bad checksum throws CRCException.
        /// </summary>
        private bool PortReading(out byte[] buffer, out int bcount)
        {
                    int i = 0;
                    byte b = 0;
                    bool finded = false;
                    byte j = 0;
                    bcount = 0;
                    // 1024 bytes cover the largest frame: 4 header bytes, 255 payload bytes and
                    // one checksum byte.
                    buffer = new byte[1024];
                    do
                    {
                        try
                        {
                            // Waits 20 ms once for data. If none arrives, the search stops and the
                            // (200) exception follows.
                            if (BytesToRead == 0)
                                System.Threading.Thread.Sleep(20);
                            if (BytesToRead == 0)
                                break;
                            b = (byte)base.ReadByte();
                            // Bytes before STX are discarded, with a 2 ms pause after each one.
                            if (b != 0x02)
                                System.Threading.Thread.Sleep(2);
                            else
                                finded = true;
                        }
                        catch (Exception)
                        {
                            // Errors while searching for STX propagate unchanged, whereas in the
                            // later stages they only end the loop.
                            throw;
                        }
                    } while (!finded);

                    // на этом этапе было принято STX
                    if (finded)
                    {
                        buffer[i++] = b; // сохранить принятый STX
                        //  принять 3 байта: количество обрабатываемых байтов 
                        //  и номер команды
                        for (j = 0; j < 3; j++)
                        {
                            try
                            {
                                // Here and in the payload loop, a 5 ms wait with no data or a read
                                // error ends the loop early, leaving j below its target.
                                if (BytesToRead == 0)
                                    System.Threading.Thread.Sleep(5);
                                if (BytesToRead == 0)
                                    break;
                                b = (byte)base.ReadByte();
                            }
                            catch
                            {
                                break;
                            }
                            buffer[i++] = b; // сохранить принятый байт
                        } // for j

                        // Fewer than three header bytes gives the (100) exception.
                        if (j == 3)  // 3 байта принято успешно ?
                        {
                            // The byte at index 3 is the payload length, from 0 to 255.
                            byte count = buffer[3];
                            // принять количество байтов, указанных в счетчике
                            for (j = 0; j < count; j++)
                            {
                                try
                                {
                                    if (BytesToRead == 0)
                                        System.Threading.Thread.Sleep(5);
                                    if (BytesToRead == 0)
                                        break;
                                    b = (byte)base.ReadByte();
                                }
                                catch
                                {
                                    break;
                                }
                                buffer[i++] = b; // сохранить принятый байт   
                            } // for j

                            // A payload shorter than the length byte gives MessageSizeException.
                            if (j == count)  // count байтов принято успешно ?
                            {
                                // пытаемся принять байт контрольной суммы
                                bool hasCS = false;
                                try
                                {
                                    // Unlike the earlier steps, this read does not recheck
                                    // BytesToRead after the wait. If ReadByte throws, for example
                                    // on ReadTimeout, hasCS stays false.
                                    if (BytesToRead == 0)
                                        System.Threading.Thread.Sleep(5);
                                    b = (byte)base.ReadByte();
                                    buffer[i++] = b; // сохранить принятый байт
                                    hasCS = true;
                                }
                                catch
                                {
                                    // нет контрольной суммы - нестандартный кадр ответа
                                }

                                if (hasCS)
                                {
                                    // проверить контрольную сумму					
                                    count = buffer[3];
                                    byte cs = buffer[1];
                                    // The checksum is the XOR of buffer[1] through
                                    // buffer[count+3], which is every byte after STX except the
                                    // checksum itself. With count 2, indices 1 to 5 are checked
                                    // against index 6.
                                    for (int k = 2; k <= count + 4 - 1; k++)
                                        cs ^= buffer[k];
                                    if (cs == buffer[i - 1])
                                    {
                                        bcount = i;
                                        return true;
                                    }
                                    else
                                        throw new CRCException();
                                }
                            }
                            else
                                throw new MessageSizeException();
                        }
                        else
                            throw new Exception("Ошибка чтения данных(100)");
                    }
                    else
                        throw new Exception("Ошибка чтения данных (200)");
            // Reached only when no checksum byte was read.
            return false;
        }

        /// <summary>
        /// The int from base.ReadByte is cast to byte and reported to OnRead as a one-byte buffer.
        /// </summary>
        public new int ReadByte()
        {
            int value = base.ReadByte();
            ReadDelegate onRead = _onRead;
            if (onRead != null)
                onRead(new byte[] { (byte)value }, 0, 1, 1);
            return value;
        }

    }
}

// A stand-in for the relay board (a device), not the product: it answers the driver's frames on a
// pseudo-terminal linked where the driver opens "COM" + port, with the relay state kept in memory.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ReleModuleDevice
{
    public class Board : IDisposable
    {
        public const string Name = "Power_Interrupter";
        const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;

        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern int write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);

        readonly FileStream _master;
        readonly int _slave;
        readonly string _link;
        volatile bool _stopped;
        byte _address;
        byte _state;

        public readonly string Terminal;

        /// <summary>Opens a pseudo-terminal, links it at <paramref name="link"/> and starts answering.</summary>
        public Board(string link, byte address)
        {
            _link = Path.GetFullPath(link);
            _address = address;
            _master = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            int fd = _master.SafeFileHandle.DangerousGetHandle().ToInt32();
            if (grantpt(fd) != 0 || unlockpt(fd) != 0)
                throw new IOException("grantpt/unlockpt: " + Marshal.GetLastWin32Error());
            Terminal = Marshal.PtrToStringAnsi(ptsname(fd));
            // The slave side stays open here too, or reads on the master fail once a client closes.
            _slave = open(Terminal, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            tcgetattr(_slave, termios);
            cfmakeraw(termios);
            tcsetattr(_slave, TCSANOW, termios);
            File.Delete(_link);
            if (symlink(Terminal, _link) != 0)
                throw new IOException("symlink " + _link + ": " + Marshal.GetLastWin32Error());
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public byte Address { get { return _address; } }

        public void Dispose()
        {
            if (_stopped)
                return;
            _stopped = true;
            File.Delete(_link);
            // Wakes the reader, which then closes both sides.
            write(_slave, new byte[] { 0 }, (IntPtr)1);
        }

        byte[] ReadBytes(int count)
        {
            byte[] buf = new byte[count];
            for (int i = 0; i < count; i++)
            {
                int b = _master.ReadByte();
                if (b < 0 || _stopped)
                    return null;
                buf[i] = (byte)b;
            }
            return buf;
        }

        static byte Xor(byte[] frame, int from, int to)
        {
            byte x = 0;
            for (int i = from; i <= to; i++)
                x ^= frame[i];
            return x;
        }

        /// <summary>
        /// Request: 02, attempt, address, length (1 + data), command, data, XOR of bytes 1..n-2.
        /// Reply: 02, the request's attempt, the board's address, count, body, XOR of bytes 1..count+3.
        /// </summary>
        void Serve()
        {
            try
            {
                byte[] stx;
                while ((stx = ReadBytes(1)) != null)
                {
                    if (stx[0] != 0x02)
                        continue;
                    byte[] head = ReadBytes(3);
                    byte[] rest = head == null ? null : ReadBytes(head[2] + 1);
                    if (rest == null)
                        break;
                    byte[] frame = new byte[4 + rest.Length];
                    frame[0] = 0x02;
                    head.CopyTo(frame, 1);
                    rest.CopyTo(frame, 4);
                    if (head[1] != _address || head[2] == 0 || Xor(frame, 1, frame.Length - 2) != frame[frame.Length - 1])
                        continue;
                    byte[] data = new byte[head[2] - 1];
                    Array.Copy(frame, 5, data, 0, data.Length);
                    byte[] reply = Reply(head[0], Answer(frame[4], data));
                    _master.Write(reply, 0, reply.Length);
                    _master.Flush();
                }
            }
            finally
            {
                close(_slave);
                _master.Close();
            }
        }

        byte[] Reply(byte attempt, byte[] body)
        {
            byte[] reply = new byte[body.Length + 5];
            reply[0] = 0x02;
            reply[1] = attempt;
            reply[2] = _address;
            reply[3] = (byte)body.Length;
            body.CopyTo(reply, 4);
            reply[reply.Length - 1] = Xor(reply, 1, body.Length + 3);
            return reply;
        }

        byte[] Answer(byte command, byte[] data)
        {
            try
            {
                lock (this)
                {
                    switch (command)
                    {
                        case 1: // device type
                            byte[] body = new byte[19 + Name.Length];
                            new byte[] { command, 0, 47, 1, 1, 0, 1, 2, 14, 12, 26, 0, 0, 0, 0, 0, 0, 0x30, 0x39 }.CopyTo(body, 0);
                            for (int i = 0; i < Name.Length; i++)
                                body[19 + i] = (byte)Name[i];
                            return body;
                        case 4: // change address
                            if (data[0] == 0 || data[0] == 255)
                                return new byte[] { command, 13 };
                            _address = data[0];
                            return new byte[] { command, 0 };
                        case 121: // get state
                            break;
                        case 123: // set state v2: state, mask
                            _state = (byte)((_state & ~data[1]) | (data[0] & data[1]));
                            break;
                        case 119: // set state v1: relay n selected by bit 2n-1, its state in bit 2n-2
                            for (int n = 1; n <= 4; n++)
                                if ((data[0] & (1 << (2 * n - 1))) != 0)
                                    _state = (byte)(((data[0] & (1 << (2 * n - 2))) != 0) ? _state | (1 << (n - 1)) : _state & ~(1 << (n - 1)));
                            break;
                        case 120: // pulse: mask, time in ms
                            Pulse(data[0], BitConverter.ToInt16(data, 1));
                            break;
                        case 122: // separate pulses: seven times, relay n in slot n-1
                            for (int n = 0; n < 7; n++)
                            {
                                short time = BitConverter.ToInt16(data, 2 * n);
                                if (time != 0)
                                    Pulse((byte)(1 << n), time);
                            }
                            break;
                        default:
                            return new byte[] { command, 93 };
                    }
                    return new byte[] { command, 0, _state };
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A request too short for its command.
                return new byte[] { command, 13 };
            }
        }

        /// <summary>Switches the relays on, and back off after the time.</summary>
        void Pulse(byte mask, int ms)
        {
            _state |= mask;
            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(ms);
                lock (this)
                    _state &= (byte)~mask;
            });
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("ReleModuleDevice.exe <ссылка, например COM5> [адрес, по умолчанию 85]");
                Environment.ExitCode = 1;
                return;
            }
            Board board = new Board(args[0], args.Length > 1 ? byte.Parse(args[1]) : (byte)85);
            Console.WriteLine("Релейный модуль, адрес " + board.Address + ": " + args[0] + " -> " + board.Terminal);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

/*
 * Command-line tool that drives relay modules on serial ports. Main reads every argument in one
 * pass. Flags become a Command and a SubCommand, relay values go into bit arrays and a time array,
 * and valued options go into a keyed parameters dictionary. A dispatch step then lists registered
 * devices, scans ports and addresses for devices, sends raw bytes, or runs one operation on a
 * single device. Results go to the console and, for relay operations, optionally to a CSV file.
 * Exit code 9999 marks a rejected argument and 9991 any exception reaching Main's outer catch;
 * other codes are set per branch or taken from the device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Sydevia.Devices.ReleModuleAccessLib;
using Sydevia.Devices.ReleModuleLib;
using Sydevia.Devices.Common;
using System.IO.Ports;
using System.IO;
namespace ReleModuleUtil
{
    class Program
    {
        /// <summary>
        /// Top-level action. REGDEVICES is the default listing; FINDDEVICES, GETDEVICE, SEND and
        /// HELP come from /f, /d, /s, and /? or --help.
        /// </summary>
        enum Command { REGDEVICES, FINDDEVICES, GETDEVICE, SEND, HELP }
        /// <summary>
        /// Operation run under /d, one per device switch: -di, -srs, -srs2, -grs, -imp, -imp2, -cda
        /// and -delete; NONE means no device switch was given.
        /// </summary>
        enum SubCommand { NONE, INFO, SETRELESTATE, SETRELESTATE2, GETRELESTATE, IMPULSE1, IMPULSE2, CHANGEDEVICEADDRESS, DELETE };
        /// <summary>
        /// Prints the help text, in Russian; it is shown only for /? or --help and not when an
        /// argument is rejected.
        /// </summary>
        private static void Usage()
        {
            Console.WriteLine("Утилита командной строки для управления релейным модулем.");
            Console.WriteLine("Запуск без параметров отображает список зарегистрированных устройств на компьютере.");
            Console.WriteLine("\t/f - найти устройства релейных модулей на данном компьютере");
            Console.WriteLine("\t\t-save - сохранить найденные устройства в реестре");
            Console.WriteLine("\t\t--da=<адрес устройства> - искать устройства только с адресом, заданным параметром");
            Console.WriteLine("\t\t--startport=<номер порта> - искать устройства начиная с заданного порта");
            Console.WriteLine("\t\t--endport=<номер порта> - искать устройства до заданного порта");
            Console.WriteLine("\t\t--startaddress=<адрес устройства> - искать устройства начиная с заданного адреса");
            Console.WriteLine("\t\t--endaddress=<адрес устройства> - искать устройства до заданного адреса");
            Console.WriteLine("\t/d<номер порта> - Дать команду кросс-плате на указанном порту");
            Console.WriteLine("\t\t--da=<адрес устройства> - Адрес устройства");
            Console.WriteLine("\t\t-di - Вывести на экран информацию об устройстве");
            Console.WriteLine("\t\t-grs - Получить состояние реле");
            Console.WriteLine("\t\t--csv=<имя файла> - Сохранить вывод в файл.");
            Console.WriteLine("\t\t\t--rele<Номер реле>=<0..1> - Указание состяние конкретного реле (1-7");
            Console.WriteLine("\t\t-srs - Установить состояние реле (версия 1).");
            Console.WriteLine("\t\t\t--rele<Номер реле>=<0..1> - Указание состяние конкретного реле (1-4");
            Console.WriteLine("\t\t--csv=<имя файла> - Сохранить вывод в файл.");
            Console.WriteLine("\t\t-srs2 - Установить состояние реле (версия 2).");
            Console.WriteLine("\t\t\t--rele<Номер реле>=<0..1> - Указание состяние конкретного реле (1-7");
            Console.WriteLine("\t\t--csv=<имя файла> - Сохранить вывод в файл.");
            Console.WriteLine("\t\t-imp - Отправка импульса на реле, заданные параметрами --rele.. со временем, заданным параметром --time");
            Console.WriteLine("\t\t\t--time=<время импульса> - Время импульса на заданные реле");
            Console.WriteLine("\t\t--csv=<имя файла> - Сохранить вывод в файл.");
            Console.WriteLine("\t\t-imp2 - Раздельные импульсы по реле");
            Console.WriteLine("\t\t\t--rele<Номер реле>=<Время импульса> - Указание реле и времен импульсов для них");
            Console.WriteLine("\t\t--csv=<имя файла> - Сохранить вывод в файл.");
            Console.WriteLine("\t\t-cda - Сменить адрес устройства");
            Console.WriteLine("\t\t\t--newda=<значение>- адрес устройства");
            Console.WriteLine("\t\t-delete - Удалить устройство из реестра");
            Console.WriteLine("\t/s<номер порта> - Послать сырые байты в порт");
            Console.WriteLine("\t\t--package=<сырые байты> - Сырые байты");
        }

        /// <summary>
        /// Reports a device call whose LastResult was false. The two checks are independent: with
        /// both a driver exception and a device error code, both messages print and the device
        /// code, set second, is the exit code left behind. With neither, nothing prints and the
        /// exit code is unchanged.
        /// </summary>
        private static void ShowError(IReleModule ir)
        {
            // Driver-level failure: the inner exception's message, if any, is appended after ": ",
            // and exit code 9900 marks it.
            if (ir.DriverException != null)
            {
                string msg = ir.DriverException.Message;
                if (ir.DriverException.InnerException != null)
                    msg += ": " + ir.DriverException.InnerException.Message;
                Environment.ExitCode = 9900;
                Console.WriteLine(msg);
            }
            // A nonzero code reported by the device becomes the process exit code as is, and its
            // description is printed.
            if (ir.DeviceErrorCode != 0)
            {
                Environment.ExitCode = ir.DeviceErrorCode;
                Console.WriteLine(ir.DeviceErrorCodeDescription);
            }
        }
        /// <summary>
        /// Renders bytes as uppercase two-digit hex with no separators, used for the serial number
        /// in -di output; for example {0x0A, 0xFF} gives "0AFF", and an empty array gives an empty
        /// string.
        /// </summary>
        public static string BinaryToString(byte[] data)
        {
            string str = "";
            foreach (byte b in data)
            {
                str += b.ToString("X2");
            }
            return str;
        }
        /// <summary>
        /// Packs the first eight bits of a BitArray into a byte, bit i weighing 2 to the power i,
        /// so bit 0 is the least significant. For example bits 0 and 2 set give 1 + 4 = 5. The
        /// array must hold at least eight bits or Get throws; the three arrays passed in here are
        /// all created with eight.
        /// </summary>
        static byte BitArrayToByte(BitArray ba)
        {
            byte val = 0;
            byte ival = 0;
            byte exp = 1;
            while (ival < 8)
            {
                val += (byte)(ba.Get(ival) ? exp : 0);
                ival++;
                // After the eighth step exp wraps from 128 to 0 in byte arithmetic, but the loop
                // has ended and the value is not read again.
                exp *= 2;
            }
            return val;
        }
        /// <summary>
        /// Parsing does not stop at a bad value: it records 9999, prints a message and goes on with
        /// the next argument, so the dispatch still runs with whatever was parsed.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                // With no command switch the run lists registered devices, even if device options
                // such as -di were given. When several command switches appear, the last one wins.
                Command comm = Command.REGDEVICES;
                bool savedevice = false;
                // State bits for -srs2: bit N-1 is set when --releN has a nonzero value.
                BitArray reles = new BitArray(8);
                // Select bits for -srs2 and -imp: bit N-1 is set for every relay named by --releN
                // whatever its value, so --rele2=0 still selects relay 2.
                BitArray relesmask = new BitArray(8);
                // A packed state-and-select byte for -srs: bit 2n-2 holds the state of relay n and
                // bit 2n-1 marks it as selected.
                BitArray relesmask2 = new BitArray(8);//маска для устровств v2
                // Impulse length for -imp from --time; stays 0 if that switch is absent.
                short time = 0; 
                // Per-relay impulse lengths for -imp2, index N-1 for relay N; relays not named
                // keep 0. Its length of 7 also limits accepted relay numbers to 1..7.
                short[] releTimes = new short[7];//используется для раздельных импульсов
                // When several device switches are given, the last one wins.
                SubCommand subcommand = SubCommand.NONE;
                // Valued options by key: "port" as int, "csv" as string, "package" as byte[], and
                // "da", "newda", "startport", "endport", "startaddress" and "endaddress" as byte.
                // Dictionary.Add throws on a repeated key, so each option can be given once.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                foreach (string s in args)
                {
                    // Exact, case-insensitive matches for the bare switches, after trimming. The
                    // prefix tests below lowercase the argument but do not trim it.
                    switch (s.ToLower().Trim())
                    {
                        case "/f":
                            comm = Command.FINDDEVICES;
                            break;
                        case "/?":
                        case "--help":
                            comm = Command.HELP;
                            break;
                        case "-di":
                            subcommand = SubCommand.INFO;
                            break;
                        case "-srs":
                            subcommand = SubCommand.SETRELESTATE;
                            break;
                        case "-srs2":
                            subcommand = SubCommand.SETRELESTATE2;
                            break;
                        case "-grs":
                            subcommand = SubCommand.GETRELESTATE;
                            break;
                        case "-imp":
                            subcommand = SubCommand.IMPULSE1;
                            break;
                        case "-imp2":
                            subcommand = SubCommand.IMPULSE2;
                            break;
                        case "-cda":
                            subcommand = SubCommand.CHANGEDEVICEADDRESS;
                            break;
                        case "-save":
                            savedevice = true;
                            break;
                        case "-delete":
                            subcommand = SubCommand.DELETE;
                            break;
                    }
                    // Handles --releN=V. For example --rele3=250 stores 250 in releTimes[2], sets
                    // bit 2 of reles and relesmask, and sets bits 4 and 5 of relesmask2. The same
                    // value serves as an on/off flag, where zero means off, and as an impulse
                    // time.
                    if (s.ToLower().StartsWith("--rele"))
                    {
                        try
                        {
                            short i = 0;
                            string[] vs = s.Split(new char[] { '=' });
                            // A missing '=' leaves vs with one element and vs[1] throws; an empty
                            // or out-of-range value fails short.Parse. Both cases end in the catch
                            // below.
                            i = short.Parse(vs[1]);
                            int n = int.Parse(vs[0].ToLower().Replace("--rele", ""));
                            // A relay number outside 1..7 throws here, before any bit array is
                            // touched, and the error goes to the catch.
                            releTimes[n - 1] = i;
                            reles.Set(n - 1, !(i == 0));
                            relesmask.Set(n - 1, true);
                            // Puts the state bit at 2N-2 and the select bit at 2N-1. For example,
                            // N=2 sets bit 2 for the state and bit 3 for the select. The -srs byte
                            // holds relays 1 to 4.
                            if (n <= 4)
                            {
                                relesmask2.Set(2 * (n - 1), !(i == 0));
                                relesmask2.Set(n - 1 + n, true);
                            }
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Неправильное значение " + s);
                        }
                    }
                    // The path is taken from the lowercased argument, so the CSV file name is used
                    // in lower case. A second --csv makes Add throw, which is reported as an
                    // invalid value.
                    if (s.ToLower().StartsWith("--csv="))
                    {
                        try
                        {
                            parameters.Add("csv", s.ToLower().Replace("--csv=", ""));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --csv");
                        }
                    }
                    // Any argument starting with --time is read as --time=V; the value must fit a
                    // short, otherwise 9999 is set and time stays as it was.
                    if (s.ToLower().StartsWith("--time"))
                    {
                        try
                        {
                            string[] vs = s.Split(new char[] { '=' });
                            time = short.Parse(vs[1]);
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Неправильное значение " + s);
                        }
                    }
                    // Selects a single-device command on the port number after /d; /d20 gives port
                    // 20. A missing, non-numeric or zero number leaves port at 0 and throws,
                    // ending the run through the outer catch with 9991. Giving /d twice, or
                    // together with /s, adds "port" a second time, which also throws.
                    if (s.ToLower().StartsWith("/d"))//порт к которому подключен кросс-плата
                    {
                        comm = Command.GETDEVICE;
                        int port = 0;
                        int.TryParse(s.ToLower().Replace("/d", ""),out port);
                        if (port == 0)
                            throw new System.Exception("В команде /d необходимо указать номер порта (/d20)");
                        parameters.Add("port", port);
                    }
                    // Same port parsing as /d, but selects a raw send to that port.
                    if (s.ToLower().StartsWith("/s"))//порт к которому подключен кросс-плата
                    {
                        comm = Command.SEND;
                        int port = 0;
                        int.TryParse(s.ToLower().Replace("/s", ""), out port);
                        if (port == 0)
                            throw new System.Exception("В команде /s необходимо указать номер порта (/s20)");
                        parameters.Add("port", port);
                    }
                    // New address for -cda as a decimal byte, 0 to 255.
                    if (s.ToLower().StartsWith("--newda="))
                    {
                        string val = s.ToLower().Replace("--newda=", "");
                        try
                        {
                            parameters.Add("newda", byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --newda");
                        }
                    }
                    // Device address as a decimal byte; /d uses it instead of the default address,
                    // and /f scans only this address.
                    if (s.ToLower().StartsWith("--da="))
                    {
                        string val = s.ToLower().Replace("--da=", "");
                        try
                        {
                            parameters.Add("da", byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --da");
                        }
                    }
                    // The four scan bounds for /f are decimal bytes. A value outside 0..255, a
                    // non-number or a repeated switch sets 9999 and keeps the default, or the
                    // earlier value for a repeat.
                    if (s.ToLower().StartsWith("--startport="))
                    {
                        string val = s.ToLower().Replace("--startport=", "");
                        try
                        {
                            parameters.Add("startport", Byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --startport");
                        }
                    }
                    if (s.ToLower().StartsWith("--endport="))
                    {
                        string val = s.ToLower().Replace("--endport=", "");
                        try
                        {
                            parameters.Add("endport", Byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --endport");
                        }
                    }
                    if (s.ToLower().StartsWith("--startaddress="))
                    {
                        string val = s.ToLower().Replace("--startaddress=", "");
                        try
                        {
                            parameters.Add("startaddress", Byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --startaddress");
                        }
                    }
                    if (s.ToLower().StartsWith("--endaddress="))
                    {
                        string val = s.ToLower().Replace("--endaddress=", "");
                        try
                        {
                            parameters.Add("endaddress", Byte.Parse(val));
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --endaddress");
                        }
                    }

                    // Raw bytes for /s as space-separated hex pairs inside one argument;
                    // --package=A0 01 ff gives {0xA0, 0x01, 0xFF}. Lowercasing does no harm
                    // because hex parsing accepts both cases. Two spaces in a row leave an empty
                    // piece that fails to parse, so the whole package is rejected.
                    if (s.ToLower().StartsWith("--package="))//байты
                    {
                        string val = s.ToLower().Replace("--package=", "");
                        string[] bytes_str = val.Split(new char[] { ' ' });
                        try
                        {
                            byte[] package = new byte[bytes_str.Length];
                            for (int i = 0; i < bytes_str.Length; i++)
                                package[i] = byte.Parse(bytes_str[i], System.Globalization.NumberStyles.HexNumber);
                            parameters.Add("package", package);
                        }
                        catch
                        {
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Недопустимое значение параметра --package");
                        }
                    }
                }
                // Dispatch runs once, after every argument is read, so the order of switches
                // matters only where the same kind of switch is repeated.
                switch (comm)
                {
                    // Prints the COM port and address of each registered module; a null or empty
                    // result gives exit code 9897.
                    case Command.REGDEVICES:
                        IReleModule[] devs = ReleModuleAccess.GetRegisteredReleModules();
                        if ((devs != null) && (devs.Length > 0))
                        {
                            Console.WriteLine("Зарегистрованы устройства:");
                            foreach (IReleModule d in devs)
                                Console.WriteLine("COM" + d.ComPort.ToString() + " адрес: " + d.DeviceAddress);
                        }
                        else
                        {
                            Environment.ExitCode = 9897;
                            Console.WriteLine("Нет зарегистрированных устройств.");
                        }
                        break;
                    case Command.SEND:
                        if (parameters.ContainsKey("package"))
                        {
                            // Raw sends go to device address 0 at the driver's default baud rate.
                            DeviceConnectionParams cp = new DeviceConnectionParams(
                                (int)parameters["port"],
                                DrvReleModule.DefaultBaudRate, //скорость обмена с устройствами
                                0); // адрес
                            IReleModule dev = ReleModuleAccess.Create(cp);
                            try
                            {
                                // A failed send returns null; the catch below reports it.
                                if (dev.SendData((byte[])parameters["package"]) == null)
                                    throw new System.Exception();
                                Console.WriteLine(dev.ReceivedBytesStr);
                            }
                            catch
                            {
                                // Reached both when SendData throws and when it returns null. Only
                                // the driver exception's own message is printed, without the inner
                                // message that ShowError adds; with no driver exception, the
                                // generic code 9898 is used.
                                if (dev.DriverException != null)
                                {
                                    Environment.ExitCode = 9900;
                                    Console.WriteLine(dev.DriverException.Message);
                                }
                                else
                                {
                                    Environment.ExitCode = 9898;
                                    Console.WriteLine("Ошибка выполнения команды");
                                }
                            }
                        }
                        else
                        {
                            // /s without --package, or with a package that failed to parse, ends
                            // here with 9999.
                            Environment.ExitCode = 9999;
                            Console.WriteLine("Должен быть задан параметр --package");
                        }
                        break;
                    case Command.HELP:
                        Usage();
                        break;
                    // Scans each serial port the system reports whose number lies in the port
                    // range, tries each address in the address range, and prints each address that
                    // answers. The defaults cover ports 0 to 255 and addresses 1 to 254.
                    case Command.FINDDEVICES:
                        {
                            string[] coms = System.IO.Ports.SerialPort.GetPortNames();
                            byte startport;
                            if (parameters.ContainsKey("startport"))
                                startport = (byte)parameters["startport"];
                            else
                                startport = 0;
                            byte endport;
                            if (parameters.ContainsKey("endport"))
                                endport = (byte)parameters["endport"];
                            else
                                endport = 255;

                            byte startAddressSearch;
                            if (parameters.ContainsKey("startaddress"))
                                startAddressSearch = (byte)parameters["startaddress"];
                            else
                                startAddressSearch = 1;

                            byte endAddressSearch;
                            if (parameters.ContainsKey("endaddress"))
                                endAddressSearch = (byte)parameters["endaddress"];
                            else
                                endAddressSearch = 254;

                            // 0 means no single address was asked for.
                            byte da;
                            if (parameters.ContainsKey("da"))
                                da = (byte)parameters["da"];
                            else
                                da = 0;



                            bool isFind = false;
                            foreach (string s in coms)
                            {
                                int portNumber = 0;
                                // The number is taken by removing "COM" from the name, so COM7
                                // gives 7; a name that is still not numeric gives 0.
                                int.TryParse(s.Replace("COM", ""), out portNumber);
                                if ((portNumber >= startport) && (portNumber <= endport))
                                {
                                    // A --da value overrides both address bounds, so the inner
                                    // loop tests only that address; --da=5 with COM3 and COM4 in
                                    // range makes two connection tests.
                                    if (da != 0)
                                    {
                                        startAddressSearch = da;
                                        endAddressSearch = da;
                                    }
                                    // The counter is an int, so an end bound of 255 stops the loop
                                    // instead of wrapping a byte back to 0. A start above the end
                                    // tests nothing. With the default bounds each port in range
                                    // costs 254 tests.
                                    for (int adr = startAddressSearch; adr <= endAddressSearch; adr++)
                                    {
                                        DeviceConnectionParams cp = new DeviceConnectionParams(
                                            portNumber,
                                            DrvReleModule.DefaultBaudRate, //скорость обмена с устройствами
                                            adr); // адрес
                                        // The scan does not stop at the first hit: each answering
                                        // address is printed, and later addresses and ports are
                                        // still tried.
                                        if (ReleModuleAccess.TestConnection(cp))
                                        {
                                            isFind = true;
                                            Console.WriteLine("Устройство обнаружено: " + s + " Адрес: " + adr);
                                            // With -save, each found device gets its own Create
                                            // and SaveCurrentSettings call.
                                            if (savedevice)
                                            {
                                                IReleModule idev = ReleModuleAccess.Create(cp);
                                                idev.SaveCurrentSettings();
                                            }
                                        }
                                    }

                                }
                            }
                            // 9899 means the scan found no answer, including the case where no
                            // port fell in range.
                            if (!isFind)
                            {
                                Environment.ExitCode = 9899;
                                Console.WriteLine("Устройств не обнаружено");
                            }
                            break;
                        }
                    case Command.GETDEVICE:
                        {
                            // A rejected argument stops the device command, which would otherwise
                            // run with only what was parsed.
                            if (Environment.ExitCode == 9999)
                                break;
                            // Without --da the library's default address is used.
                            byte da = ReleModuleAccess.DEFAULT_ADDRESS;
                            if (parameters.ContainsKey("da"))
                                da = (byte)parameters["da"];

                            // "port" is always present here: the /d branch that selects this
                            // command adds it, and a second add would have ended the run before
                            // dispatch.
                            DeviceConnectionParams cp = new DeviceConnectionParams(
                                    (int)parameters["port"],
                                    DrvReleModule.DefaultBaudRate, //скорость обмена с устройствами
                                    da); // адрес
                            IReleModule dev = ReleModuleAccess.Create(cp);


                            // Each case that calls the device checks LastResult afterwards and
                            // leaves error output to ShowError.
                            switch (subcommand)
                            {
                                case SubCommand.INFO:
                                    Sydevia.Devices.Common.DeviceInfo info = dev.GetDeviceInfo();
                                    // The fields of info are read only when LastResult is true.
                                    // The line is semicolon-separated: name, firmware version with
                                    // its day-month-year, protocol version, type, subtype and the
                                    // serial number as hex.
                                    if (dev.LastResult == true)
                                        Console.WriteLine(info.name +
                                                                    ";firmware: " + info.firmwareVersion + "." + info.firmwareSubVersion +
                                                                    "(" + info.firmwareDay + "-" + info.firmwareMonth + "-" + info.firmwareYear +
                                                                    ");protocol:" + info.protocolVersion + "." + info.protocolSubVersion +
                                                                    ";type:" + info.type.ToString() +
                                                                    ";subtype:" + info.subType.ToString() +
                                                                    ";serial:" + BinaryToString(info.serialNumber));
                                    else
                                        ShowError(dev);
                                    break;
                                // Without --newda no command is sent and 9999 is set. A rejected
                                // --newda value never reaches this point, because of the 9999
                                // check above.
                                case SubCommand.CHANGEDEVICEADDRESS:
                                    if (parameters.ContainsKey("newda"))
                                    {
                                        dev.ChangeDeviceAddress((byte)parameters["newda"]);
                                        if (dev.LastResult == true)
                                            Console.WriteLine("Адрес устройства изменен");
                                        else
                                            ShowError(dev);
                                    }
                                    else
                                    {
                                        Environment.ExitCode = 9999;
                                        Console.WriteLine("Не задано значение параметра --newda");
                                    }
                                    break;
                                case SubCommand.DELETE:
                                    dev.DeleteCurrentSettings();
                                    if (dev.LastResult == true)
                                        Console.WriteLine("Регистрация устройства удалена");
                                    else
                                        ShowError(dev);
                                    break;
                                // Reads the relay state byte and prints relays 1 to 7 from bits 0
                                // to 6; bit 7 is not shown. The four cases below print their
                                // returned byte the same way.
                                case SubCommand.GETRELESTATE:
                                    {
                                        FileStream fs = null;
                                        // FileMode.Create makes a new file or replaces an existing
                                        // one of that name, and the file is opened before the
                                        // device call.
                                        if (parameters.ContainsKey("csv"))
                                            fs = new FileStream(parameters["csv"].ToString(), FileMode.Create);
                                        string m = string.Empty;
                                        byte status = dev.GetReleState();
                                        if (dev.LastResult == true)
                                        {
                                            // For example a status of 0x05 gives relay 1 True,
                                            // relay 2 False, relay 3 True and the rest False. The
                                            // CSV gets one line per relay, such as 1;True.
                                            BitArray ba = new BitArray(new byte[] { status });
                                            for (int n = 0; n < 7; n++)
                                            {
                                                m += ((n + 1).ToString() + ";" + ba.Get(n).ToString() + "\n");
                                                Console.WriteLine("Реле" + (n + 1) + " - " + ba.Get(n).ToString());
                                            }
                                            if (parameters.ContainsKey("csv"))
                                            {
                                                // Encoding.Default decides how the CSV text is
                                                // turned into bytes; each line ends with \n.
                                                byte[] bf = System.Text.Encoding.Default.GetBytes(m);
                                                fs.Write(bf, 0, bf.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                            ShowError(dev);
                                        break;
                                    }
                                // Pulses each relay named by a --releN switch for the --time
                                // length. The relay values are ignored here, so --rele1=0
                                // --time=100 still pulses relay 1.
                                case SubCommand.IMPULSE1:
                                    {
                                        FileStream fs = null;
                                        if (parameters.ContainsKey("csv"))
                                            fs = new FileStream(parameters["csv"].ToString(), FileMode.Create);
                                        string m = string.Empty;
                                        byte status = dev.ImpulseRele(BitArrayToByte(relesmask), time);
                                        if (dev.LastResult == true)
                                        {
                                            BitArray ba = new BitArray(new byte[] { status });
                                            for (int n = 0; n < 7; n++)
                                            {
                                                m += ((n + 1).ToString() + ";" + ba.Get(n).ToString() + "\n");
                                                Console.WriteLine("Реле" + (n + 1) + " - " + ba.Get(n).ToString());
                                            }
                                            if (parameters.ContainsKey("csv"))
                                            {
                                                byte[] bf = System.Text.Encoding.Default.GetBytes(m);
                                                fs.Write(bf, 0, bf.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                            ShowError(dev);
                                        break;
                                    }
                                case SubCommand.IMPULSE2:
                                    {
                                        FileStream fs = null;
                                        if (parameters.ContainsKey("csv"))
                                            fs = new FileStream(parameters["csv"].ToString(), FileMode.Create);
                                        string m = string.Empty;
                                        // Passes all seven times, one per relay; a time of 0
                                        // belongs to a relay that was not named or was named with
                                        // 0.
                                        byte status = dev.ImpulseRele2(releTimes);
                                        if (dev.LastResult == true)
                                        {
                                            BitArray ba = new BitArray(new byte[] { status });
                                            for (int n = 0; n < 7; n++)
                                            {
                                                m += ((n + 1).ToString() + ";" + ba.Get(n).ToString() + "\n");
                                                Console.WriteLine("Реле" + (n + 1) + " - " + ba.Get(n).ToString());
                                            }
                                            if (parameters.ContainsKey("csv"))
                                            {
                                                byte[] bf = System.Text.Encoding.Default.GetBytes(m);
                                                fs.Write(bf, 0, bf.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                            ShowError(dev);
                                        break;
                                    }
                                case SubCommand.SETRELESTATE2:
                                    {
                                        FileStream fs = null;
                                        if (parameters.ContainsKey("csv"))
                                            fs = new FileStream(parameters["csv"].ToString(), FileMode.Create);
                                        string m = string.Empty;
                                        // State byte first, then select byte. --rele1=1 --rele3=0
                                        // gives state 0x01 and select 0x05, so relay 1 is set on,
                                        // relay 3 off, and the others are not selected.
                                        byte status = dev.SetReleState2(BitArrayToByte(reles), BitArrayToByte(relesmask));
                                        if (dev.LastResult == true)
                                        {
                                            BitArray ba = new BitArray(new byte[] { status });
                                            for (int n = 0; n < 7; n++)
                                            {
                                                m += ((n + 1).ToString() + ";" + ba.Get(n).ToString() + "\n");
                                                Console.WriteLine("Реле" + (n + 1) + " - " + ba.Get(n).ToString());
                                            }
                                            if (parameters.ContainsKey("csv"))
                                            {
                                                byte[] bf = System.Text.Encoding.Default.GetBytes(m);
                                                fs.Write(bf, 0, bf.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                            ShowError(dev);
                                        break;
                                    }
                                case SubCommand.SETRELESTATE:
                                    {
                                        FileStream fs = null;
                                        if (parameters.ContainsKey("csv"))
                                            fs = new FileStream(parameters["csv"].ToString(), FileMode.Create);
                                        string m = string.Empty;
                                        // Sends the packed byte. --rele1=1 --rele2=0 sets bits 0
                                        // and 1 for relay 1 and only bit 3 for relay 2, giving
                                        // 0b1011 = 0x0B. Values for relays 5 to 7 do not reach
                                        // this byte.
                                        byte status = dev.SetReleState(BitArrayToByte(relesmask2));
                                        if (dev.LastResult == true)
                                        {
                                            BitArray ba = new BitArray(new byte[] { status });
                                            for (int n = 0; n < 7; n++)
                                            {
                                                m += ((n + 1).ToString() + ";" + ba.Get(n).ToString() + "\n");
                                                Console.WriteLine("Реле" + (n + 1) + " - " + ba.Get(n).ToString());
                                            }
                                            if (parameters.ContainsKey("csv"))
                                            {
                                                byte[] bf = System.Text.Encoding.Default.GetBytes(m);
                                                fs.Write(bf, 0, bf.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                            ShowError(dev);
                                        break;
                                    }

                                // /d without a device switch ends with 9992 after listing the
                                // allowed device switches.
                                case SubCommand.NONE:
                                    Environment.ExitCode = 9992;
                                    Console.WriteLine("Неизвестная команда устройства.Допустимые команды устройства: -di,-grs,-srs,-srs2,-imp,-imp2,-cda,-delete.");
                                    break;
                            }
                            break;
                        }
                }
            }
            catch (System.Exception e)
            {
                // Any exception not handled earlier ends here: the port errors thrown while
                // parsing, a repeated "port" key, or a CSV file that cannot be created. Only its
                // message is printed, and the exit code becomes 9991.
                Environment.ExitCode = 9991;
                Console.WriteLine(e.Message);
            }
        }
    }
}

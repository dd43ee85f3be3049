using System;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace Sydevia.Devices.Common
{
    public static class Utils
    {
        /// <summary>
        /// Вычисляет контрольную сумму массива как побайтовый XOR
        /// </summary>
        /// <param name="buf">буфер содержащий информацию</param>
        /// <returns>контрольная сумма</returns>
        public static byte XOR(byte[] buf, int offset, int count)
        {
            byte result = 0;
            // An empty range (count 0) returns 0. Example: bytes 0x02 and 0x05 give 0x07.
            for (int i = offset; i < offset + count; i++)
                result ^= buf[i];
            return result;
        }

        /// <summary>
        /// Вычисляет контрольную сумму методом полинома.
        /// </summary>
        /// <param name="data">буфер содержащий информацию.</param>
        /// <returns>контрольная сумма.</returns>
        public static uint GetCRC16(byte[] data, uint offset, uint count)
        {
            uint crc = 0;
            for (uint j = offset; j < count + offset; j++)
            {
                // The polynomial is applied reflected, shifting right and testing the low bit; the
                // initial value is zero, and offset plus count must stay within the array.
                crc ^= data[j];

                for (byte p = 0; p < 8; ++p)
                {
                    // самый менее значащий бит  
                    if ((crc & 0x0001) == 0x0001)
                    {
                        crc >>= 1;
                        crc ^= 0x8420;
                    }
                    else
                        crc >>= 1;
                }
            }

            return crc;
        }
        /// <summary>
        /// Преобразование BCD массива в дату Формат (ДДММГГЧЧММС - rotate == true
        /// или СССМММЧЧДДГГ - rotate == false, где ДД- день месяца МММ - количество   
        /// миллисекунд в текущей минуте ГГ - год начиная с 2000 ММ - месяц от 01 до 12   
        /// СССззз- количество миллисекунд в текущей секунде, Ч-час округленное до 11:30)
        /// </summary>
        /// <param name="bcd">BCD массив</param>
        /// <param name="offset">сдвиг в массиве свойства</param>
        /// <returns>Дата</returns>
        public static DateTime DateTimeFromBCD(byte[] bcd, int offset, bool rotate)
        {
            if (bcd.Length < 7 + offset)
                throw new ArgumentException("Массив байт даты формата BCD должениметь не менее 7 элементов", "bcd");
            Byte[] result = new Byte[7];
            Boolean allEmpty = true;
            for (int i = 0; i < 7; i++)
            {
                // Each byte holds two decimal digits, one per nibble, e.g. 0x59 becomes 59.
                // Nibbles above 9 are not rejected and give values such as 0x1A becoming 20.
                result[i] = (Byte)(((bcd[i + offset] >> 4) & 0x0F) * 10 + (bcd[i + offset] & 0x0F));
                allEmpty = allEmpty && (result[i] == 0);
            }
            // Seven zero bytes stand for "no date" and map to DateTime.MinValue instead of an
            // invalid DateTime that would throw.
            if (allEmpty)
                return DateTime.MinValue;
            // Byte 3 (day of week) is skipped in both orders. Years are offset from 2000, so only
            // 2000 to 2099 can be represented; invalid fields make the DateTime constructor throw.
            return rotate ?
                new DateTime(result[0] + 2000, result[1], result[2], result[4], result[5], result[6])
                : new DateTime(result[6] + 2000, result[5], result[4], result[2], result[1], result[0]);
        }
        /// <summary>
        /// Преобразует дату в массие чисел формата bcd в обратном порядке
        /// X - первый элемент, X+1 - второй и т.д.
        /// сек,мин,час,день_недели,день,месяц,год
        /// </summary>
        public static byte[] DateTimeToBCD(DateTime dt)
        {
            byte[] result = new byte[7];
            // Example: 45 seconds gives 0x45. Each field is split into tens in the high nibble and
            // units in the low nibble.
            result[0] = (byte)(dt.Second % 10 + ((dt.Second / 10) << 4));
            result[1] = (byte)(dt.Minute % 10 + ((dt.Minute / 10) << 4));
            result[2] = (byte)(dt.Hour % 10 + ((dt.Hour / 10) << 4));
            // The day of week is stored in the range 1..7 with Monday as 1, not as BCD.
            result[3] = (byte)(Utils.DayOfWeek(dt.DayOfWeek));
            result[4] = (byte)(dt.Day % 10 + ((dt.Day / 10) << 4));
            result[5] = (byte)(dt.Month % 10 + ((dt.Month / 10) << 4));
            // Only years 2000 to 2099 encode correctly; other years produce a wrong or overflowing
            // byte.
            result[6] = (byte)((dt.Year - 2000) % 10 + (((dt.Year - 2000) / 10) << 4));
            return result;
        }

        /// <summary>
        /// Возвращает номер дня недели для указанного значения DayOfWeek в соответствии с ГОСТ 1 - пн., 7 - вс.
        /// </summary>
        /// <param name="dayOfWeek">Значенеи типа DayOfWeek</param>
        /// <returns>число 1..7, начиная с понедельника</returns>
        public static int DayOfWeek(DayOfWeek dayOfWeek)
        {
            // DayOfWeek.Sunday is 0 in .NET and is remapped to 7; Monday to Saturday keep their
            // values 1 to 6.
            return dayOfWeek == 0 ? 7 : (int)dayOfWeek;
        }

        /// <summary>
        /// Возвращает список номеров доступных COM портов
        /// </summary>
        /// <returns>номера COM портов</returns>
        public static int[] GetPortIndex()
        {
            string[] names = SerialPort.GetPortNames();
            int[] portNumbers = new int[names.Length];
            int ct = 0;
            // The first run of digits in each name is taken as the port number, e.g. "COM12" gives
            // 12. Names with no digits fail in Parse and are skipped by the empty catch.
            Regex r = new Regex("[0-9]+");

            foreach (string name in names)
            {
                try
                {
                    Match m = r.Match(name);
                    int val = Int32.Parse(m.Value);
                    portNumbers[ct] = val;
                    ct++;
                }
                catch
                {
                }

            }
            // The result is trimmed to the names actually parsed, so it can be shorter than the
            // system list, and it is empty when no ports exist.
            int[] rez = new int[ct];
            Array.Copy(portNumbers, rez, ct);
            return rez;
        }

        /// <summary>
        /// Получить список доступных портов
        /// </summary>
        public static string[] GetPortNames()
        {
            string[] names = SerialPort.GetPortNames();
            string[] portNames = new string[names.Length];
            int ct = 0;
            Regex r = new Regex("[0-9]+");

            foreach (string name in names)
            {
                try
                {
                    Match m = r.Match(name);
                    int val = Int32.Parse(m.Value);
                    // Names are rebuilt from the parsed number, which drops any text after the
                    // digits.
                    portNames[ct] = "COM" + val.ToString();
                    ct++;
                }
                catch
                {
                }

            }
            string[] rez = new string[ct];
            Array.Copy(portNames, rez, ct);
            return rez;
        }


    }
}

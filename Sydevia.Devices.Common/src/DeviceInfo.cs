using System;
using System.Runtime.InteropServices;

namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Структура содержит информацию об устройстве
    /// </summary>
    [ComVisible(true)]
    [Serializable]
    public class DeviceInfo
    {
        /// <summary>
        /// Тип устройства. Содержит номенклатурный номер устройства или идентификатор устройства, 
        /// если устройство является виртуальным (драйвере COM - порта). Указывается в виде десятичного числа, например 47
        /// </summary>
        public byte type;
        /// <summary>
        /// Субтип устройства, необходим для оборудовани имеющего несколько интерфейсов обмена
        /// т.е. это может быть как USB так и Serial устройство. Указывается в виде десятичного числа, например 1.
        /// </summary>
        public byte subType;
        /// <summary>
        /// Номер версии сетевого протокола обмена между ПК и устройством. Указывается в виде десятичного числа, например 1.
        /// </summary>
        public byte protocolVersion;
        /// <summary>
        /// Номер подверсии сетевого протокола обмена. Указывается в виде десятичного числа, например 12. Полный номер версии протокола получится 1.12.
        /// </summary>
        public byte protocolSubVersion;
        /// <summary>
        /// Основная версия прошивки устройства. Содержит номер основной версии.
        /// </summary>
        public byte firmwareVersion;
        /// <summary>
        /// Субверсия прошивки устройства. Содержит номер subверсии.
        /// </summary>
        public byte firmwareSubVersion;
        /// <summary>
        /// Код дня выпуска прошивки 
        /// </summary>
        public byte firmwareDay;
        /// <summary>
        /// Код месяца выпуска прошивки
        /// </summary>
        public byte firmwareMonth;
        /// <summary>
        /// Код года выпуска прошивки
        /// </summary>
        public byte firmwareYear;
        /// <summary>
        /// Серийный номер устройства
        /// </summary>
        public byte[] serialNumber;
        /// <summary>
        /// Наименование устройства.
        /// </summary>
        public string name;
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        public DeviceInfo()
        {
            // Every field starts at zero and name at an empty string, so an instance that was
            // never filled from a device reads as type 0, version 0.0.
            name = "";
            type = 0;
            subType = 0;
            protocolVersion = 0;
            protocolSubVersion = 0;
            firmwareVersion = 0;
            firmwareSubVersion = 0;
            firmwareDay = 0;
            firmwareMonth = 0;
            firmwareYear = 0;
            // The serial number defaults to eight zero bytes rather than null, so callers can
            // index it without a null check.
            serialNumber = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        }

    }
}

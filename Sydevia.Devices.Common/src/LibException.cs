using System;

namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Базовый класс для класса исключений способных возникать в протоколе
    /// </summary>
    public class LibException : Exception
    {
        /// <summary>
        /// All protocol errors derive from this class, so callers can catch LibException to handle
        /// every framing failure in one place.
        /// </summary>
        public LibException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Исключение выбрасывается при неверной конрольной сумме
    /// </summary>
    public class CRCException : LibException
    {
        /// <summary>
        /// Raised by PortReading when the received XOR does not match the frame.
        /// </summary>
        public CRCException()
            : base("Неверная контрольная сумма")
        {
        }
    }

    /// <summary>
    /// Исключение при неверном ответе устройства
    /// </summary>
    public class ProtocolException : LibException
    {
        public ProtocolException()
            : base("Кадр не соответствует протоколу")
        {
        }
    }

    /// <summary>
    /// Исключение выбрасывается, если команда не принята
    /// </summary>
    public class CommandNotAcceptedException : LibException
    {
        public CommandNotAcceptedException()
            : base("Команда не принята")
        {
        }
    }

    /// <summary>
    /// Исключение при неверном размере кадра
    /// </summary>
    public class MessageSizeException : LibException
    {
        /// <summary>
        /// Raised when fewer data bytes arrive than the length byte announced.
        /// </summary>
        public MessageSizeException()
            : base("Размер кадра не соответствует ожидаемому")
        {
        }
    }
}

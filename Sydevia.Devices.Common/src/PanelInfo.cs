using System.Windows.Forms;

namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Описывает структуру панели  параметров устройства
    /// </summary>
    /// <remarks>
    /// Драйвер устройства может содержать один или несколько дополнительных компонентов, для управления его параметрами (сервисные панели).
    /// </remarks>
    public struct PanelInfo
    {

        /// <summary>
        /// Инициализация структуры
        /// </summary>
        public PanelInfo(string name, UserControl uc)
        {
            Name = name;
            Panel = uc;
        }
        /// <summary>
        /// Имя панели. Ининиализируется драйвером устройства.
        /// </summary>
        public string Name;
        /// <summary>
        /// Панель.
        /// </summary>
        public System.Windows.Forms.UserControl Panel;
/// <summary>
        /// Возвращает строкове представление структуры
        /// </summary>
        public override string ToString()
        {
            // Name is returned as is, so a list bound to these structs shows the driver-assigned
            // name, or nothing when it is null.
            return Name;
        }
        /// <summary>
        /// Вызывает Panel.Dispose()
        /// </summary>
        public void Dispose()
        {
            // Throws NullReferenceException when the struct was default-constructed, because Panel
            // is then null.
            Panel.Dispose();
        }

    }
}

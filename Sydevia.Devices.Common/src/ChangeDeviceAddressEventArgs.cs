using System;

namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Класс входных параметров для события <see cref="ICommandExecutionController.OnChangeDeviceAddress"/> 
    /// </summary>
    public class ChangeDeviceAddressEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализация экземпляра класса
        /// </summary>
        public ChangeDeviceAddressEventArgs(int p_NewAdress, int p_OldAddress)
        {
            // Both addresses are stored as given; no range check is made, so a receiver of the
            // event must validate them itself.
            _newAddress = p_NewAdress;
            _oldAddress = p_OldAddress;
        }
        private int _newAddress;
        private int _oldAddress;
        /// <summary>
        /// Новый адрес
        /// </summary>
        public int NewAddress
        {
            get { return _newAddress; }
        }
        /// <summary>
        /// Старый адрес
        /// </summary>
        public int OldAddress
        {
            get { return _oldAddress; }
        }
    }
}

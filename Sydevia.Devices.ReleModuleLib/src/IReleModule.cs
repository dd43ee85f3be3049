/*
 * Declares the relay-module contract, covering device info, setting, reading and pulsing relay
 * states, and changing the device address, on top of the shared device interfaces.
 */
using Sydevia.Devices.Common;

namespace Sydevia.Devices.ReleModuleLib
{
    public interface IReleModule : IDevice, IDeviceSettings, ICommandExecutionController
    {
        DeviceInfo GetDeviceInfo();
        byte SetReleState(byte ReleData);
        byte SetReleState2(byte ReleData, byte Mask);
        byte GetReleState();
        byte ImpulseRele(byte ReleData, short time);
        byte ImpulseRele2(short[] times);

        void ChangeDeviceAddress(byte adr);
    }
}

/*
 * Declares an event handler signature taking a sender and ChangeDeviceAddressEventArgs.
 */
namespace Sydevia.Devices.Common
{
    public delegate void OnDeviceAddressChangedHandler(object sender, ChangeDeviceAddressEventArgs e);
}

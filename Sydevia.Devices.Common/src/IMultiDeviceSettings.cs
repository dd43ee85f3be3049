/*
 * Declares a save operation that takes one boolean flag, setDefault.
 */
namespace Sydevia.Devices.Common
{
    public interface IMultiDeviceSettings
    {
        void SaveCurrentSettings(bool setDefault);
    }
}

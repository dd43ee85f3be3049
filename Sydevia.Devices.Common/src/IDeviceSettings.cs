/*
 * A COM-visible IDispatch contract for saving a device's current settings and loading its
 * defaults.
 */
using System.Runtime.InteropServices;


namespace Sydevia.Devices.Common
{
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("20C028BE-6455-4b64-9DCF-3350231834ED")]
	public interface IDeviceSettings
	{
		void  SaveCurrentSettings();
		bool  LoadDefaultSettings();
	}
}

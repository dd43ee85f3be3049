using System;
using System.Runtime.InteropServices;

namespace Sydevia.Devices.Common
{
	/// <summary>
	/// COM-visible dual interface; its GUID must stay stable for registered clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("5D506786-DC9A-4cd6-949F-F5958524613B")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDevice
	{
		void DeleteCurrentSettings();
		
		#region Properties
		int ComPort { get; }		// Port, an den das Gerät angeschloßen ist
		int DeviceAddress { get; }  // Adress des ECRs 
        int  BaudRate { get; }
		#endregion

		bool LastResult { get; }
	    /// <summary>
	    /// Returns whether the device answers.
	    /// </summary>
	    bool Test();
        byte[] SendData(byte[] request);

    }
}

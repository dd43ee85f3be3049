/*
 * A COM-visible dual interface that exposes the last caught driver exception, the device error
 * code and a readable description of it.
 */
using System;
using System.Runtime.InteropServices;

namespace Sydevia.Devices.Common
{
	[ComVisible(true)]
	[Guid("8F82D5EC-155A-4286-A829-75B5DD792B92")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IErrorController
	{
		Exception		DriverException		{get;}	
		int				DeviceErrorCode		{get;}

        string DeviceErrorCodeDescription { get; }
	}
}

/*
 * Declares the parameterless port-opened and port-closed delegates, and a COM-visible dual
 * interface. The interface reports the start, end and duration of the last port session and the
 * bytes sent and received in it, both as arrays and as strings, together with events for port open
 * and close.
 */
using System;
using System.Runtime.InteropServices;

namespace Sydevia.Devices.Common
{
	public delegate void PortOpenedDelegate();
	public delegate void PortClosedDelegate();
    
	[ComVisible(true)]
	[Guid("1D586D1D-3827-4890-9457-2EF278A16003")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITimeController
	{
		DateTime			  StartTime		    {get;}
		DateTime			  EndTime			{get;}
        TimeSpan              Duration          {get;}
        byte[]                     SentBytes         { get;}
        byte[]                     ReceivedBytes     { get; }
        string                SentBytesStr      { get;}
        string                ReceivedBytesStr  { get;}
		event			      PortOpenedDelegate OnPortOpened;
		event			      PortClosedDelegate OnPortClosed;
    }
}

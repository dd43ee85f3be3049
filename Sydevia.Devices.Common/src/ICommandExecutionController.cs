namespace Sydevia.Devices.Common
{
    /// <summary>
    /// Error state and exchange timing of a driver's latest command, as UC_CommandExecMonitoring
    /// shows them.
    /// </summary>
    public interface ICommandExecutionController : IErrorController, ITimeController
    {
    }
}

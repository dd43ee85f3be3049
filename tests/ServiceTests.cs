using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ReleModuleAccessLib.WCFCOMAccess;
using ReleModuleDevice;
using Sydevia.Devices.ReleModuleAccessLib;
using Xunit;

namespace ReleModule.Tests
{
    /// <summary>The shared-service route: ReleModuleUtil through the service stand-in, which drives the board.</summary>
    public class ServiceTests
    {
        readonly Cli cli = new Cli();

        /// <summary>Runs the jobs with the service up and returns what the service printed.</summary>
        string WithService(System.Action jobs)
        {
            // Cli.Start gives the service the same working folder and registry path as the util
            // runs.
            Process service = cli.Start(Path.Combine(Cli.Output("stubs/ShareCOMAccessService"), "ShareCOMAccessService.exe"), "");
            try
            {
                // Reading this first line blocks until the service has printed it, so the jobs
                // never start before that. A different first line fails the test, and the service
                // is still killed.
                Assert.Equal("ShareCOMAccessService: http://localhost:8733/ShareCOMAccessService", service.StandardOutput.ReadLine());
                jobs();
            }
            finally
            {
                service.Kill();
                service.WaitForExit();
            }
            // The rest of the output is read only after the kill, when the stream ends, so
            // ReadToEnd returns the whole log.
            return service.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void JobsGoThroughTheService()
        {
            using (new Board(Path.Combine(cli.Folder, "COM5"), 85))
            {
                int code = -1;
                string log = WithService(delegate
                {
                    Assert.Equal(BoardTests.Relays(2), cli.Run("/d5 -srs2 --rele2=1", out code));
                    Assert.Equal(BoardTests.Relays(2), cli.Run("/d5 -grs", out code));
                    Assert.Equal("Адрес устройства изменен\n", cli.Run("/d5 -cda --newda=86", out code));
                    Assert.Equal("Зарегистрованы устройства:\nCOM5 адрес: 86\n", cli.Run("", out code));
                });
                // Each util run appears in the log in order: the connect and set come from the
                // first run, and listing devices made the service read ComPort and DeviceAddress.
                Assert.Contains("Connect RELEMODULE\nDoDeviceOperation SetReleState2\n", log);
                Assert.Contains("DoDeviceOperation GetReleState\n", log);
                Assert.Contains("DoDeviceOperation ChangeDeviceAddress\n", log);
                Assert.Contains("GetRegisteredDevices RELEMODULE\nDoDeviceOperation ComPort\nDoDeviceOperation DeviceAddress\n", log);
                // With the service ended, the driver answers.
                Assert.Equal(BoardTests.Relays(2), cli.Run("/d5 --da=86 -grs", out code));
                Assert.Equal(0, code);
            }
        }

        [Fact]
        public void RefusedAddressComesBackFromTheService()
        {
            using (new Board(Path.Combine(cli.Folder, "COM5"), 85))
            {
                // Initialized because code is assigned only inside the delegate, which the
                // compiler can't count as definite assignment for the read after WithService.
                int code = -1;
                string log = WithService(delegate
                {
                    Assert.Equal("Неверный формат или значение параметров команды\n", cli.Run("/d5 -cda --newda=0", out code));
                });
                // The board's refusal code 13 travels back through the service and becomes the
                // util's exit status, just as on the direct route.
                Assert.Equal(13, code);
                Assert.Contains("DoDeviceOperation ChangeDeviceAddress\n", log);
            }
        }

        /// <summary>A reply value of a type that no device operation returns is not deserialized.</summary>
        [Fact]
        public void ReplyOfAnotherTypeIsRefused()
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new System.Collections.Generic.List<int>());
            // The wrapper type is reached by name through reflection. A getter that throws when
            // called through reflection surfaces as TargetInvocationException, so the
            // SerializationException is checked as its inner exception.
            Type wrapperType = typeof(ReleModuleAccess).Assembly.GetType("Sydevia.Devices.ReleModuleAccessLib.OperationResultWrapper");
            object wrapper = Activator.CreateInstance(wrapperType, new OperationResult { _ret = stream.ToArray() });
            Exception e = Assert.Throws<TargetInvocationException>(() => wrapperType.GetProperty("Ret_Value").GetValue(wrapper, null));
            Assert.IsType<SerializationException>(e.InnerException);
        }
    }
}

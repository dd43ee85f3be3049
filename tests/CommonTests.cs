/*
 * Calls shared helpers directly in-process: device error text lookup, which gives null for a code
 * with no text, and the protocol's XOR, CRC16, BCD date and weekday conversions.
 */
using System;
using Sydevia.Devices.Common;
using Xunit;

namespace ReleModule.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ErrorTextComesFromResources()
        {
            Assert.Equal("Получена неизвестная команда", BaseMelvovexDriver.GetDeviceErrorCodeDescription(93));
            Assert.Null(BaseMelvovexDriver.GetDeviceErrorCodeDescription(1));
        }

        [Fact]
        public void ProtocolHelpers()
        {
            // Only the two inner bytes count: 02 ^ 05 = 07, and the FF bytes outside the range are
            // skipped.
            Assert.Equal(0x07, Utils.XOR(new byte[] { 0xFF, 0x02, 0x05, 0xFF }, 1, 2));
            Assert.Equal(0x4318u, Utils.GetCRC16(new byte[] { 0x01 }, 0, 1));
            DateTime now = new DateTime(2026, 12, 14, 18, 58, 15);
            // The BCD round trip drops the added 300 ms and returns the whole second.
            Assert.Equal(now, Utils.DateTimeFromBCD(Utils.DateTimeToBCD(now.AddMilliseconds(300)), 0, false));
            Assert.Equal(DateTime.MinValue, Utils.DateTimeFromBCD(new byte[7], 0, false));
            Assert.Equal(7, Utils.DayOfWeek(DayOfWeek.Sunday));
        }
    }
}

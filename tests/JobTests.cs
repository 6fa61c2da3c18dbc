/*
 * Integration tests that run the parking and real-name services against the in-memory TeldeVan
 * server and assert on the lines that server logs. Each test builds its own host, whose "TeldeVan"
 * HttpClient goes through the test server's handler, and a temporary content root that is deleted
 * afterwards. The fixtures use region code "1,SITE-7", which the server sees as type 1 and number
 * SITE-7.
 */
using Example;
using Microsoft.AspNetCore.Mvc.Testing;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan;
using Xunit;

namespace Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test starts with a fresh server whose
        /// gates, ids and logged lines begin empty.
        /// </summary>
        private readonly WebApplicationFactory<TeldeVanStore> _server = new();
        private readonly string _root = Directory.CreateTempSubdirectory().FullName;
        private readonly AuthInfo _auth = new() { EndPoint = "http://localhost" };
        private readonly ParkService _park;
        private readonly RealNameService _realName;

        public JobTests()
        {
            // The switch supplies TeldeVan:EndPoint through configuration; the temp folder is the
            // content root where attendance photos are expected.
            var _builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = _root, Args = ["--TeldeVan:EndPoint=http://localhost"] });
            _builder.Services.AddTeldeVan().AddHttpClient("TeldeVan").ConfigurePrimaryHttpMessageHandler(() => _server.Server.CreateHandler());
            var _services = _builder.Build().Services;
            _park = _services.GetRequiredService<ParkService>();
            _realName = _services.GetRequiredService<RealNameService>();
        }

        private string[] Lines => _server.Services.GetRequiredService<TeldeVanStore>().Lines.ToArray();

        private static BindDeviceRequest Gate(string channel) => new() { ProjectOutId = "1,SITE-7", Channel = channel };

        private static PushVehicleItemRequest Vehicle(string channel, int direction) => new() { ProjectOutId = "1,SITE-7", Channel = channel, VehicleNo = "粤B12345", Color = 4, Direction = direction, Photo = [1, 2, 3] };

        public void Dispose() => Directory.Delete(_root, true);

        [Fact]
        public async Task VehicleGateIsRegistered_EmptyChannelIsNot()
        {
            foreach (var _channel in new[] { "", "G1", "G1" }) await _park.BindDeviceAsync(Gate(_channel), _auth);
            // The empty channel logs nothing, the first G1 registers with code 0, and the repeat
            // gets 100 because the gate is already registered.
            Assert.Equal(["reg 1,SITE-7:1:G1 -> 0", "reg 1,SITE-7:1:G1 -> 100"], Lines);
        }

        [Fact]
        public async Task GateStatusIsSigned_UnregisteredGateFails()
        {
            await _park.BindDeviceAsync(Gate("G1"), _auth);
            // G1 was registered, so its status update succeeds; G9 never was, so the call returns
            // false.
            Assert.True(await _park.UpdateStatusAsync(new() { ProjectOutId = "1,SITE-7", Channel = "G1" }, _auth));
            Assert.False(await _park.UpdateStatusAsync(new() { ProjectOutId = "1,SITE-7", Channel = "G9" }, _auth));
        }

        [Fact]
        public async Task EntranceArrivesWithPhoto_UnregisteredGateSendsNothing()
        {
            // Before the entrance, the log holds G9's failed key lookup, G1's registration and
            // G1's key lookup, so the entrance is Lines[3] and the photo Lines[4].
            await _park.PushVehicleAsync(Vehicle("G9", 1), _auth);
            await _park.BindDeviceAsync(Gate("G1"), _auth);
            await _park.PushVehicleAsync(Vehicle("G1", 1), _auth);
            // Color 4 arrives as 3, which checks the color mapping; the three photo bytes show as
            // ImgData 3 and are tied to record 1.
            Assert.Matches("^endu #1 .*\"粤B12345\",\"Color\":3,", Lines[3]);
            Assert.StartsWith("viu #2 {\"ImgData\":3,\"RecordId\":\"1\",\"ImgType\":1", Lines[4]);
        }

        [Fact]
        public async Task ExitWithoutEntranceIsReplenished()
        {
            await _park.BindDeviceAsync(Gate("G1"), _auth);
            await _park.PushVehicleAsync(Vehicle("G1", 2), _auth);
            // Direction 2 is an exit. After the registration and key-lookup lines, the exit is
            // refused, the replenish becomes record 1, the resent exit record 2 and the photo
            // record 3.
            Assert.Equal(["exdu refused: 粤B12345 has no entrance", "vpids #1", "exdu #2", "viu #3"], Lines[2..].Select(l => l.Split(" {")[0]));
        }

        [Fact]
        public async Task PersonGateIsRegistered()
        {
            await _realName.BindDeviceAsync(Gate("P1"), _auth);
            // Real-name binding registers the gate with type 2, where parking binding uses type 1.
            Assert.Equal(["reg 1,SITE-7:2:P1 -> 0"], Lines);
        }

        [Theory]
        [InlineData("a.jpg", "a.jpg")]
        [InlineData("../../x.jpg", "7.jpg")]
        public async Task AttendanceArrivesWithPhotoSavedUnderContentRoot(string fileName, string savedAs)
        {
            await _realName.BindDeviceAsync(Gate("P1"), _auth);
            await _realName.PushAttendAsync(new() { Id = 7, ProjectOutId = "1,SITE-7", Channel = "P1", FileName = fileName, FileData = [1, 2, 3, 4] }, _auth);
            Assert.True(File.Exists(Path.Combine(_root, savedAs)));
            Assert.StartsWith($"viu #2 {{\"ImgData\":4,\"RecordId\":\"1\",\"ImgType\":2,\"ImgName\":\"{savedAs}\"", Lines[3]);
        }
    }
}

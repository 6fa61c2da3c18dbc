/*
 * Command-line driver that builds a host with the TeldeVan services and picks a park or real-name
 * call by the first argument. It deserializes the second argument as that call's JSON request,
 * awaits the call and prints the result as JSON. AuthInfo takes its endpoint from the
 * TeldeVan:EndPoint configuration key, which CreateBuilder(args) also reads from command-line
 * switches.
 */
using Example;
using Newtonsoft.Json;
using VelraTro.CAP;
using VelraTro.Caching.Abstractions;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using VelraTro.Security.Upstream.TeldeVan;

var _builder = WebApplication.CreateBuilder(args);
_builder.Services.AddTeldeVan();
await using var _app = _builder.Build();
var _auth = new AuthInfo { EndPoint = _app.Configuration["TeldeVan:EndPoint"] };
var _park = _app.Services.GetRequiredService<ParkService>();
var _realName = _app.Services.GetRequiredService<RealNameService>();
// Only the chosen switch arm calls Read, so args[1] is parsed once and as the right type; with
// fewer than two arguments the indexing throws.
T Read<T>() => JsonConvert.DeserializeObject<T>(args[1]);
// The switch has no default arm, so an unknown command throws SwitchExpressionException before any
// request is sent.
object _result = args[0] switch
{
    "park-bind" => await _park.BindDeviceAsync(Read<BindDeviceRequest>(), _auth),
    "park-push" => await _park.PushVehicleAsync(Read<PushVehicleItemRequest>(), _auth),
    "park-status" => await _park.UpdateStatusAsync(Read<PushParkStatusRequest>(), _auth),
    "realname-bind" => await _realName.BindDeviceAsync(Read<BindDeviceRequest>(), _auth),
    "realname-attend" => await _realName.PushAttendAsync(Read<AttendanceItem>(), _auth)
};
Console.WriteLine(JsonConvert.SerializeObject(_result));

namespace Example
{
    public static class Registration
    {
        /// <summary>
        /// Both services are registered as singletons and again as ICapSubscribe through factories,
        /// so the publisher reaches the same instances that callers resolve.
        /// </summary>
        public static IServiceCollection AddTeldeVan(this IServiceCollection services) => services
            .AddHttpClient()
            .AddMemoryCache()
            .AddSingleton<ICache, InMemoryCache>()
            .AddSingleton<ICapPublisher, CapPublisher>()
            .AddSingleton<ParkService>()
            .AddSingleton<RealNameService>()
            .AddSingleton<ICapSubscribe>(p => p.GetRequiredService<ParkService>())
            .AddSingleton<ICapSubscribe>(p => p.GetRequiredService<RealNameService>());
    }
}

// Stand-in for TeldeVan's ElectronicCouplet API server, in memory: registers gates, gives a site's private key, checks signatures, stores records.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

var _builder = WebApplication.CreateBuilder(args);
_builder.Services.AddSingleton<TeldeVanStore>();
var _app = _builder.Build();
var _store = _app.Services.GetRequiredService<TeldeVanStore>();
var _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

object Answer(string line, string code, string message, string content = null)
{
    _store.Lines.Enqueue(line);
    Console.WriteLine(line);
    return new { Code = code, Message = message, Content = content };
}

_app.MapGet("/api/ElectronicCouplet/{api}", (string api, string GateNo, int GateType, string RegionNo, int RegionType) =>
{
    var _site = $"{RegionType},{RegionNo}";
    var _gate = $"{_site}:{GateType}:{GateNo}";
    var _code = api == "reg" ? (_store.Gates.TryAdd(_gate, _gate) ? 0 : 100) : _store.Gates.ContainsKey(_gate) ? 0 : 1;
    var _key = _code == 1 ? null : _store.Keys.GetOrAdd(_site, _ => Guid.NewGuid().ToString("N"));
    return Answer($"{api} {_gate} -> {_code}", $"{_code}", _code == 1 ? "闸机未注册" : "成功", api == "gsk" ? _key : null);
});

_app.MapPost("/api/ElectronicCouplet/{api}", (string api, JsonObject body) =>
{
    var _info = body["BaseInfo"].AsObject();
    var _site = api == "viu" ? _store.Records.GetValueOrDefault($"{_info["RecordId"]}") : $"{_info["RegionType"]},{_info["RegionNo"]}";
    var _open = api switch
    {
        "viu" => $"{_info["RecordId"]}{_info["ImgType"]}{_info["ImgName"]}",
        "ugs" => $"{_info["Channel"]}{_info["Status"]}",
        "endx" => $"{_info["IdCard"]}{_info["Direction"]}",
        _ => $"{_info["VehicleNo"]}"
    } + (api == "viu" ? "" : $"{_info["RegionType"]}{_info["RegionNo"]}");
    var _key = _site == null ? null : _store.Keys.GetValueOrDefault(_site);
    if (_key == null || $"{body["Md5Info"]}" != Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(_open + _key)))) return Answer($"{api} refused: signature", "2", "签名错误");
    var _vehicle = $"{_site}:{_info["VehicleNo"]}";
    if (api == "exdu" && !_store.Present.TryRemove(_vehicle, out _)) return Answer($"{api} refused: {_info["VehicleNo"]} has no entrance", "101", "车辆无入场记录");
    if (api is "endu" or "vpids") _store.Present[_vehicle] = _vehicle;
    if (api == "viu") _info["ImgData"] = Convert.FromBase64String($"{_info["ImgData"]}".Split(',').Last()).Length;
    var _id = $"{Interlocked.Increment(ref _store.LastId)}";
    _store.Records[_id] = _site;
    return Answer($"{api} #{_id} {_info.ToJsonString(_json)}", "0", "成功", _id);
});

_app.Run();

public class TeldeVanStore
{
    public int LastId;

    public ConcurrentDictionary<string, string> Gates { get; } = new();

    public ConcurrentDictionary<string, string> Keys { get; } = new();

    public ConcurrentDictionary<string, string> Records { get; } = new();

    public ConcurrentDictionary<string, string> Present { get; } = new();

    public ConcurrentQueue<string> Lines { get; } = new();
}

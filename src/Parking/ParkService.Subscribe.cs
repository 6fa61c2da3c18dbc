/*
 * Sends TeldeVan requests and handles parking events from the bus. SendAsync sets a request's base
 * URI, service provider and logger, then executes it through the HttpClient named by ProviderName.
 * GetPrivateKeyAsync fetches each gate's private key once and caches it. The push handler needs
 * that key first: it sends an entrance or an exit, replenishes the entrance and resends the exit
 * when the upstream answers 101, then uploads the photo under the returned record id.
 */
using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Extention;
using VelraTro.Security.Upstream.TeldeVan.Model;
using VelraTro.Security.Upstream.TeldeVan.Request;
using VelraTro.Security.Upstream.TeldeVan.Response;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using VelraTro.CAP;

namespace VelraTro.Security.Upstream.TeldeVan
{
    public partial class ParkService : ICapSubscribe
    {
        /// <summary>
        /// Upstream code for an exit with no entrance on record; it triggers the
        /// replenish-then-retry path in PushVehicleSubscribe.
        /// </summary>
        private const string NoEntranceCode = "101";

        internal async Task<Response<string>> SendAsync(RequestBase request, string endPoint = null)
        {
            // An explicit endpoint wins; otherwise the key "<ProviderName>:EndPoint" is read, and
            // new Uri throws if that key is missing.
            request.EndPointBaseUri = new Uri(endPoint ?? _service.GetRequiredService<IConfiguration>()[$"{ProviderName}:EndPoint"]);
            request.Service = _service;
            request.Logger = _logger;
            var _client = _clientFactory.CreateClient(name: ProviderName);
            return await _client.ExecuteAsyc<Response<string>>(request, JsonSettings, true);
        }

        internal async Task<string> GetPrivateKeyAsync(GateInfo gate, string endPoint = null)
        {
            // One entry per gate: region "1,SITE-7", type 1 and gate "G1" give a key ending in
            // "1,SITE-7:1:G1".
            var _key = $"{ProviderName}:{gate.RegionCode}:{gate.GateType}:{gate.GateNo}";
            var _privateKey = _cache.Get<string>(_key);
            // A cached key skips the upstream call; only successful answers are cached, so a
            // failed lookup is tried again on the next call.
            if (_privateKey.HasVal()) return _privateKey;
            var _result = await SendAsync(ConvertHelper.Convert<AuthorizeRequest>(gate), endPoint);
            if (_result.HasVal() && _result.IsSuccessful)
            {
                _cache.Set(_key, _result.Content);
                return _result.Content;
            }
            // _result may be null here, hence the null-conditional access; the null return makes
            // callers send nothing.
            _logger.LogWarning("闸机{0}未获取到私钥，请先注册：{1}", gate.GateNo, _result?.Message);
            return null;
        }

        [CapSubscribe(name: "BindVehicleDeviceToTeldeVan_*")]
        public async Task BindDeviceSubscribe(BindDeviceRequest request)
        {
            // Vehicle gates use gate type 1, and the host's project id serves as the region code.
            await SendAsync(ConvertHelper.Convert<RegistryRequest>(new GateInfo { GateNo = request.Channel, GateType = 1, RegionCode = request.ProjectOutId }));
        }

        [CapSubscribe(name: "PushVehicleToTeldeVan_*")]
        public async Task PushVehicleSubscribe(PushVehicleItemRequest request)
        {
            // Uses the same gate identity as registration, so the key cached for that gate is
            // found.
            var _privateKey = await GetPrivateKeyAsync(new GateInfo { GateNo = request.Channel, GateType = 1, RegionCode = request.ProjectOutId });
            if (!_privateKey.HasVal()) return;
            var _entrance = ConvertHelper.Convert<Model.CarEntrance>(request);
            _entrance.Color = GetColor(request.Color);
            _entrance.PrivateKey = _privateKey;
            // The exit is built up front from the finished entrance, so the retry below resends
            // the same request.
            var _exit = new CarExitRequest { BaseInfo = ConvertHelper.Convert<Model.CarExit>(_entrance) };
            // Direction 1 sends an entrance; any other value sends an exit.
            var _result = await SendAsync(request.Direction == 1 ? new CarEntranceRequest { BaseInfo = _entrance } : _exit);
            // Only exits are retried: on code 101 a replenish with the entrance data is sent
            // first, its result ignored, then the exit goes again.
            if (request.Direction != 1 && _result?.Code == NoEntranceCode)
            {
                await SendAsync(new CarReplenishRequest { BaseInfo = ConvertHelper.Convert<Replenish>(_entrance) });
                _result = await SendAsync(_exit);
            }
            // The photo waits for a successful record, because the returned Content becomes
            // RecordId and the image name, e.g. "1.jpg" for record 1.
            if (request.Photo.HasVal() && _result.HasVal() && _result.IsSuccessful)
            {
                var _photo = new Model.CarOrGatePhoto { RecordId = _result.Content, ImgType = 1, ImgName = $"{_result.Content}.jpg", ImgData = request.Photo, PrivateKey = _privateKey };
                await SendAsync(new CarOrGatePhotoRequest { BaseInfo = _photo });
            }
        }
    }
}

/*
 * Parking side of the upstream provider. Device binding and vehicle pushes are only published as
 * messages whose topic names end in the project id, and the caller gets an answer at once. Gate
 * status goes straight out: the request is converted to a status payload and given a private key
 * looked up for the gate. It is then wrapped in a signed POST request and sent through an
 * HttpClient named after the provider. The JSON settings are kept in a static field after first
 * use and handed to that HTTP call.
 */
using VelraTro.Caching.Abstractions;
using System.ComponentModel;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Extention;
using VelraTro.Security.Upstream.TeldeVan.Model;
using VelraTro.Security.Upstream.TeldeVan.Request;
using VelraTro.Security.Upstream.TeldeVan.Response;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using VelraTro.CAP;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.Common.DEncrypt;

namespace VelraTro.Security.Upstream.TeldeVan
{
    [Description("示例科技")]
    [Provider(ProviderName)]
    public partial class ParkService : IUpstreamParkService
    {
        /// <summary>
        /// Used both as the HttpClient name and as the provider key that RealNameService shares.
        /// </summary>
        internal const string ProviderName = "TeldeVan";
        private readonly IHttpClientFactory _clientFactory;
        private readonly IServiceProvider _service;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        private readonly ICache _cache;
        private readonly ICapPublisher _capPublisher;
        private static JsonSerializerSettings _jsonSettings;
        private readonly IHostingEnvironment _env;

        /// <summary>
        /// Built on first read with no indentation, no type names, unknown members ignored and
        /// dates in local time, then reused.
        /// </summary>
        private static JsonSerializerSettings JsonSettings
        {
            get
            {
                if (_jsonSettings == null)
                {
                    _jsonSettings = new JsonSerializerSettings
                    {
                        Formatting = Formatting.None,
                        TypeNameHandling = TypeNameHandling.None,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                    };
                    // JsonDateTimeConverter is added once, when the settings object is created.
                    _jsonSettings.Converters.Add(new JsonDateTimeConverter());
                }
                return _jsonSettings;
            }
        }

        public ParkService(IHttpClientFactory clientFactory, IServiceProvider service, IHostingEnvironment env, ICache cache, ICapPublisher capPublisher, ILogger<ParkService> logger)
        {
            _env = env;
            _clientFactory = clientFactory;
            _service = service;
            _logger = logger;
            _cache = cache;
            _capPublisher = capPublisher;
        }

        /// <summary>
        /// Publishes to a topic such as "BindVehicleDeviceToTeldeVan_P9" when ProjectOutId is "P9".
        /// It returns true once the message is published, not after any subscriber has run.
        /// </summary>
        public async Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth)
        {
            await _capPublisher.PublishAsync($"BindVehicleDeviceToTeldeVan_{request.ProjectOutId}", request);
            return true;
        }

        /// <summary>
        /// The fixed "00000" success reply only reflects that the item was published. Any upstream
        /// outcome happens later in a subscriber.
        /// </summary>
        public async Task<UpstreamResult> PushVehicleAsync(PushVehicleItemRequest request, AuthInfo auth)
        {
            await _capPublisher.PublishAsync($"PushVehicleToTeldeVan_{request.ProjectOutId}", request);
            return new UpstreamResult
            {
                Code = "00000",
                IsSuccessful = true,
                Message = "请求成功"
            };
        }

        /// <summary>
        /// The status payload is sent only after the private key lookup has run. The gate lookup
        /// uses the request's Channel as the gate number, type 1 for vehicle gates and ProjectOutId
        /// as the region code, against the caller's endpoint.
        /// </summary>
        public async Task<bool> UpdateStatusAsync(PushParkStatusRequest request, AuthInfo auth)
        {
            var status = ConvertHelper.Convert<CarOrGateStatus>(request);
            status.PrivateKey = await GetPrivateKeyAsync(new GateInfo { GateNo = request.Channel, GateType = 1, RegionCode = request.ProjectOutId }, auth.EndPoint);
            
            var _client = _clientFactory.CreateClient(name: ProviderName);
            // The endpoint, service provider and logger are set on each request, since the request
            // is built per call.
            var _req = new CarOrGateStatusRequest
            {
                EndPointBaseUri = new Uri(auth.EndPoint),
                BaseInfo = status,
                Service = _service,
                Logger = _logger
            };
            var _result = await _client.ExecuteAsyc<Response<string>>(_req, JsonSettings, false);
            // A missing reply counts as failure, just like a reply whose code is not 0 or 100.
            return _result.HasVal() && _result.IsSuccessful;
        }

        /// <summary>
        /// Maps input colour codes to upstream codes: 1 stays 1, 2 stays 2, 4 becomes 3, and every
        /// other value, for example 3, becomes 9.
        /// </summary>
        private int GetColor(int color)
        {
            int _color = 9;
            switch (color)
            {
                case 1:
                    _color = 1;
                    break;
                case 2:
                    _color = 2;
                    break;
                case 4:
                    _color = 3;
                    break;
                default:
                    _color = 9;
                    break;
            }
            return _color;
        }
    }
}

/*
 * Attendance side of the upstream provider, built as a publish-then-process pipeline.
 * PushAttendAsync saves any photo bytes to a file under the content root, publishes the item
 * without the bytes and writes a success result at once. PushAttendSubscribe later takes the
 * message, gets the gate's private key through ParkService and sends the entry or exit record.
 * When that record is accepted and the file exists, it uploads the photo against the returned
 * record id. Device binding takes the same route: it publishes first, and the subscriber registers
 * the gate with type 2.
 */
using VelraTro.Caching.Abstractions;
using System.ComponentModel;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Extention;
using VelraTro.Security.Model.Labor;
using VelraTro.Security.Upstream.TeldeVan.Model;
using VelraTro.Security.Upstream.TeldeVan.Request;
using VelraTro.Security.Upstream.TeldeVan.Response;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using VelraTro.CAP;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using VelraTro.Common.DEncrypt;

namespace VelraTro.Security.Upstream.TeldeVan
{
    [Description("示例科技")]
    [Provider(ParkService.ProviderName)]
    public class RealNameService : BaseRealNameService, ICapSubscribe
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly IServiceProvider _service;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        private readonly ICache _cache;
        private readonly ICapPublisher _capPublisher;
        /// <summary>
        /// A separate static cache built with the same options as ParkService's settings.
        /// </summary>
        private static JsonSerializerSettings _jsonSettings;
        private readonly IHostingEnvironment _env;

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
                    _jsonSettings.Converters.Add(new JsonDateTimeConverter());
                }
                return _jsonSettings;
            }
        }

        /// <summary>
        /// The logger is made for this type from the factory, while the base class receives the
        /// publisher, environment and factory.
        /// </summary>
        public RealNameService(IHttpClientFactory clientFactory, IServiceProvider service, ICapPublisher capPublisher, IHostingEnvironment env, ICache cache, ILoggerFactory loggerFactory)
            :base(capPublisher: capPublisher, env: env, loggerFactory: loggerFactory)
        {
            _env = env;
            _clientFactory = clientFactory;
            _service = service;
            _logger = loggerFactory.CreateLogger<RealNameService>();
            _cache = cache;
            _capPublisher = capPublisher;
        }

        /// <summary>
        /// Only publishes a topic ending in the project id. The gate registration itself happens in
        /// BindDeviceSubscribe.
        /// </summary>
        public override async Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth)
        {
            await _capPublisher.PublishAsync($"BindAttendanceDeviceToTeldeVan_{request.ProjectOutId}", request);
            return true;
        }

        /// <summary>
        /// Photo bytes are written to disk before publishing so the message stays small. The
        /// subscriber then reads the photo back through the relative FileName.
        /// </summary>
        public override async Task<bool> PushAttendAsync(AttendanceItem item, AuthInfo auth)
        {
            if (item.FileData != null && item.FileData.Length > 0)
            {
                // A blank FileName falls back to the item id. For example, Id 42 gives "42.jpg".
                var _path = string.IsNullOrWhiteSpace(item.FileName) ? $"{item.Id}.jpg" : item.FileName;
                var _file = new FileInfo(Path.Combine(_env.ContentRootPath, _path));
                // A name that resolves outside the content root is replaced by the id-based name.
                // Examples are "../x.jpg" or an absolute path, which Path.Combine takes as is.
                if (!IsUnderContentRoot(_file.FullName))
                {
                    _path = $"{item.Id}.jpg";
                    _file = new FileInfo(Path.Combine(_env.ContentRootPath, _path));
                }
                // An existing file with that name is kept and not overwritten.
                if (!_file.Exists) item.FileData.SaveImage(_file.FullName);
                item.FileName = _path;
                // Clearing the bytes keeps the image out of the published message. The relative
                // path is what the subscriber resolves.
                item.FileData = null;
            }
            await _capPublisher.PublishAsync($"PushAttendanceToTeldeVan_{item.ProjectOutId}", item);
            // A fixed success result is written through SyncWriteResult before any upstream call
            // is made.
            var _ret = new UpstreamResult { Code = "00000", IsSuccessful = true, Message = "请求成功" };
            await base.SyncWriteResult(result: _ret, item: item);
            return _ret.IsSuccessful;
        }

        /// <summary>
        /// The root is normalised with GetFullPath, and an empty ContentRootPath means the current
        /// directory.
        /// </summary>
        private bool IsUnderContentRoot(string fullPath)
        {
            var _root = Path.GetFullPath(string.IsNullOrEmpty(_env.ContentRootPath) ? "." : _env.ContentRootPath);
            // The trailing separator stops "/app/data" from matching "/app/data2/x.jpg". The check
            // is ordinal, so it is case-sensitive.
            if (!_root.EndsWith(Path.DirectorySeparatorChar.ToString())) _root += Path.DirectorySeparatorChar;
            return fullPath.StartsWith(_root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Handles every topic with this prefix, so all projects share this handler. It registers
        /// the channel as a gate of type 2 with the project id as the region code.
        /// </summary>
        [CapSubscribe(name: "BindAttendanceDeviceToTeldeVan_*")]
        public async Task BindDeviceSubscribe(BindDeviceRequest request)
        {
            var _park = _service.GetRequiredService<ParkService>();
            await _park.SendAsync(ConvertHelper.Convert<RegistryRequest>(new GateInfo { GateNo = request.Channel, GateType = 2, RegionCode = request.ProjectOutId }));
        }

        [CapSubscribe(name: "PushAttendanceToTeldeVan_*")]
        public async Task PushAttendSubscribe(AttendanceItem item)
        {
            var _park = _service.GetRequiredService<ParkService>();
            // Uses the same gate type 2 as registration. When no key comes back, the item is
            // dropped without sending anything.
            var _privateKey = await _park.GetPrivateKeyAsync(new GateInfo { GateNo = item.Channel, GateType = 2, RegionCode = item.ProjectOutId });
            if (!_privateKey.HasVal()) return;
            var _record = ConvertHelper.Convert<GateEnterExit>(item);
            // The key is set on the record before it is wrapped in the request.
            _record.PrivateKey = _privateKey;
            var _result = await _park.SendAsync(new GateEnterExitRequest { BaseInfo = _record });
            // Resolves the relative FileName saved by PushAttendAsync against the content root.
            var _file = _env.ContentRootFileProvider.GetFileInfo(item.FileName);
            // The photo is uploaded only when the record was accepted and the saved file still
            // exists.
            if (_result.HasVal() && _result.IsSuccessful && _file.Exists)
            {
                // The returned Content becomes RecordId with image type 2. The photo hash text is
                // therefore record id, then "2", then file name, then key.
                var _photo = new Model.CarOrGatePhoto { RecordId = _result.Content, ImgType = 2, ImgName = item.FileName, ImgData = File.ReadAllBytes(_file.PhysicalPath), PrivateKey = _privateKey };
                await _park.SendAsync(new CarOrGatePhotoRequest { BaseInfo = _photo });
            }
        }
    }
}

// Stand-in for the host's models and services (VelraTro.Security.Model): the host's database is not rebuilt.
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model.Labor;

namespace VelraTro.Security.Model
{
    public class NotParameterAttribute : Attribute
    {
    }

    public class BodyAttribute(string name) : Attribute
    {
    }

    public class ProviderAttribute(string name) : Attribute
    {
    }

    public abstract class RequestAttribute(string uri, string contentType) : Attribute
    {
        public string Uri => uri;

        public string ContentType => contentType;
    }

    public class GetRequestAttribute(string uri, string contentType) : RequestAttribute(uri, contentType)
    {
    }

    public class PostRequestAttribute(string uri, string contentType) : RequestAttribute(uri, contentType)
    {
    }

    public abstract class ResponseBase
    {
        public abstract bool IsSuccessful { get; }
    }

    public static class ConvertHelper
    {
        public static int ToInt(this string value) => int.TryParse(value, out var _value) ? _value : 0;

        public static T Convert<T>(object source) where T : new()
        {
            var _target = new T();
            foreach (var _property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                var _from = source.GetType().GetProperty(_property.Name);
                if (_from != null && _property.PropertyType.IsAssignableFrom(_from.PropertyType)) _property.SetValue(_target, _from.GetValue(source));
            }
            return _target;
        }
    }

    public class AuthInfo
    {
        public string EndPoint { get; set; }
    }

    public class UpstreamResult
    {
        public string Code { get; set; }

        public bool IsSuccessful { get; set; }

        public string Message { get; set; }
    }

    public class BindDeviceRequest
    {
        public string ProjectOutId { get; set; }

        public string Channel { get; set; }
    }

    public class PushParkStatusRequest : BindDeviceRequest
    {
        public int Status { get; set; }
    }

    public class PushVehicleItemRequest : BindDeviceRequest
    {
        public string VehicleNo { get; set; }

        public int Color { get; set; }

        public int Direction { get; set; }

        public DateTime PassTime { get; set; }

        public byte[] Photo { get; set; }
    }

    public interface IUpstreamParkService
    {
        Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth);

        Task<UpstreamResult> PushVehicleAsync(PushVehicleItemRequest request, AuthInfo auth);

        Task<bool> UpdateStatusAsync(PushParkStatusRequest request, AuthInfo auth);
    }

    public abstract class BaseRealNameService(ICapPublisher capPublisher, IHostingEnvironment env, ILoggerFactory loggerFactory)
    {
        public abstract Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth);

        public abstract Task<bool> PushAttendAsync(AttendanceItem item, AuthInfo auth);

        protected Task SyncWriteResult(UpstreamResult result, AttendanceItem item)
        {
            loggerFactory.CreateLogger<BaseRealNameService>().LogInformation("考勤{0}上报结果：{1} {2}", item.Id, result.Code, result.Message);
            return Task.CompletedTask;
        }
    }

    public class ModelBase
    {
        [JsonIgnore]
        public string ProjectOutId { get; set; }

        [JsonIgnore]
        public virtual string RegionCode { get => ProjectOutId; set => ProjectOutId = value; }

        public string Channel { get; set; }
    }

    public class CarEntrance : ModelBase
    {
        public string VehicleNo { get; set; }

        public int Color { get; set; }

        public DateTime PassTime { get; set; }
    }

    public class CarExit : CarEntrance
    {
    }

    public class CarOrGatePhoto : ModelBase
    {
        public string RecordId { get; set; }

        public int ImgType { get; set; }

        public string ImgName { get; set; }

        public virtual byte[] ImgData { get; set; }
    }

    public class GateStatus : ModelBase
    {
        public int Status { get; set; }
    }

    public class PersonPassage : ModelBase
    {
        public string IdCard { get; set; }

        public int Direction { get; set; }

        public DateTime PassTime { get; set; }
    }
}

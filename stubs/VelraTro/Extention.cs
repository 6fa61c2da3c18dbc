// Stand-in for VelraTro's request extensions (VelraTro.Security.Model.Extention): validates, sends by the request's attribute, logs, reads the answer.
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using VelraTro.Model;

namespace VelraTro.Security.Model.Extention
{
    public class JsonDateTimeConverter : IsoDateTimeConverter
    {
        public JsonDateTimeConverter() => DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    }

    public static class Extentions
    {
        public static bool HasVal(this object value) => value != null;

        public static void SaveImage(this byte[] data, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        public static async Task<T> ExecuteAsyc<T>(this HttpClient client, RequestBase request, JsonSerializerSettings settings, bool validate)
        {
            var _properties = request.GetType().GetProperties().Where(p => p.GetCustomAttribute<NotParameterAttribute>() == null).ToList();
            var _errors = !validate ? [] : _properties.SelectMany(p => p.GetCustomAttributes<ValidationAttribute>()
                .Select(a => a.GetValidationResult(p.GetValue(request), new ValidationContext(request, request.Service, null) { DisplayName = p.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? p.Name })?.ErrorMessage))
                .Where(e => e != null).ToList();
            if (_errors.Count > 0)
            {
                request.Logger?.LogError("{0}：{1}", request.GetType().Name, string.Join("；", _errors));
                return default;
            }
            var _attr = request.GetType().GetCustomAttribute<RequestAttribute>();
            var _values = _properties.ToDictionary(p => p.Name, p => p.GetValue(request));
            var _message = _attr is PostRequestAttribute
                ? new HttpRequestMessage(HttpMethod.Post, new Uri(request.EndPointBaseUri, _attr.Uri)) { Content = new StringContent(JsonConvert.SerializeObject(_values, settings), Encoding.UTF8, _attr.ContentType) }
                : new HttpRequestMessage(HttpMethod.Get, new Uri(request.EndPointBaseUri, $"{_attr.Uri}?{string.Join("&", _values.Select(v => $"{v.Key}={Uri.EscapeDataString($"{v.Value}")}"))}"));
            try
            {
                var _response = await client.SendAsync(_message);
                var _body = await _response.Content.ReadAsStringAsync();
                request.Logger?.LogInformation("{0} {1} -> {2} {3}", _message.Method, _message.RequestUri, (int)_response.StatusCode, _body);
                return _response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(_body, settings) : default;
            }
            catch (Exception _ex)
            {
                request.Logger?.LogError(_ex, "{0} {1}", _message.Method, _message.RequestUri);
                return default;
            }
        }
    }
}

/*
 * Upstream reply with a code and a message. It counts as successful only when Code converts to 0
 * or 100, so "100" passes and "200" fails.
 */
using VelraTro.Security.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.TeldeVan.Response
{
    public class Response:ResponseBase
    {
        public string Code { get; set; }
        public string Message { get; set; }

        [JsonIgnore]
        public override bool IsSuccessful => Code.ToInt() == 0 || Code.ToInt() == 100;
    }
}

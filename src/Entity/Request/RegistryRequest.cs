using VelraTro.Security.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    /// <summary>
    /// A GET request that carries only the gate and region fields.
    /// </summary>
    [GetRequest(uri: "/api/ElectronicCouplet/reg", contentType: "application/json")]
    public class RegistryRequest: GetBaseRequest
    {
    }
}

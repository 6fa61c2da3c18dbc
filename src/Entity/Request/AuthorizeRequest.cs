/*
 * A GET request carrying only the common gate and region fields of GetBaseRequest.
 */
using VelraTro.Security.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [GetRequest(uri: "/api/ElectronicCouplet/gsk", contentType: "application/json")]
    public class AuthorizeRequest: GetBaseRequest
    {
    }
}

/*
 * Binds the vehicle-exit payload to a JSON POST endpoint. Signing comes from PostBaseRequest.
 */
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [PostRequest(uri: "/api/ElectronicCouplet/exdu", contentType: "application/json")]
    public class CarExitRequest : PostBaseRequest<Model.CarExit>
    {
    }
}

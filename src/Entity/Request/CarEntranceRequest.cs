/*
 * Binds the vehicle-entry payload to a JSON POST endpoint. Signing comes from PostBaseRequest.
 */
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [PostRequest(uri: "/api/ElectronicCouplet/endu", contentType: "application/json")]
    public class CarEntranceRequest:PostBaseRequest<Model.CarEntrance>
    {
    }
}

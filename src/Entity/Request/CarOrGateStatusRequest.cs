/*
 * Binds the gate status payload to a JSON POST endpoint, as sent by ParkService.UpdateStatusAsync.
 */
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [PostRequest(uri: "/api/ElectronicCouplet/ugs", contentType: "application/json")]
    public class CarOrGateStatusRequest : PostBaseRequest<CarOrGateStatus>
    {
    }
}

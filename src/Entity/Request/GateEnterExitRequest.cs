/*
 * Binds the gate entry or exit record to a JSON POST endpoint, as sent for attendance items.
 */
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [PostRequest(uri: "/api/ElectronicCouplet/endx", contentType: "application/json")]
    public class GateEnterExitRequest : PostBaseRequest<GateEnterExit>
    {
    }
}

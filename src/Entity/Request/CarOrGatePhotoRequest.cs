/*
 * Binds the photo payload to a JSON POST endpoint. Its image travels as a data URI.
 */
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    [PostRequest(uri: "/api/ElectronicCouplet/viu", contentType: "application/json")]
    public class CarOrGatePhotoRequest : PostBaseRequest<Model.CarOrGatePhoto>
    {
    }
}

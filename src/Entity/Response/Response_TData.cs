/*
 * Adds a typed Content value to the upstream reply, such as the returned record id.
 */
namespace VelraTro.Security.Upstream.TeldeVan.Response
{
    public class Response<TData> : Response
    {
        public TData Content { get; set; }
    }
}

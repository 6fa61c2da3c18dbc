/*
 * Declares an internal class with no members in the provider namespace.
 */
namespace VelraTro.Security.Upstream.TeldeVan
{
    class ThisAssembly
    {
    }
}

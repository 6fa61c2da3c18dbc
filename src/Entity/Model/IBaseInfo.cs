/*
 * Lets request code read any payload's concatenated open text through one property.
 */
namespace VelraTro.Security.Upstream.TeldeVan.Model
{
    public interface IBaseInfo
    {
        string Md5OpenText { get; }
    }
}

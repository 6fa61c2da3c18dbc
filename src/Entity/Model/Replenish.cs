/*
 * Entrance fields under a separate type, sent as a replenished entrance before an exit is retried.
 */
namespace VelraTro.Security.Upstream.TeldeVan.Model
{
    public class Replenish : CarEntrance
    {
    }
}

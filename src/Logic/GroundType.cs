/*
 * Three ground kinds in the Logic namespace, valued from zero in declared order.
 */
namespace Logic
{
    public enum GroundType
    {
        Bunker,
        Artillery,
        AntiAir
    }
}

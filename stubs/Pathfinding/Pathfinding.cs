// Stand-in for the A* Pathfinding Project: the scripts only import its namespace.
namespace Pathfinding
{
    public static class PathfindingNamespace { }
}

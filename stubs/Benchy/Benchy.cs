// Stand-in for the Benchy package: HealthCondition imports the namespace and uses nothing from it; this
// placeholder only makes the namespace exist.
namespace Benchy
{
    internal static class BenchyPlaceholder { }
}

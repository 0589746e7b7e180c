// Stand-in for ComponentOne C1Command and C1Report: mom10 only names these namespaces in `using` lines
// (M10data.cs, M10data.Items.cs, M10data.UpgradeMom4To6.cs) and uses nothing from them, so each holds one placeholder type.
namespace C1.Win.C1Command
{
    internal static class Placeholder { }
}

namespace C1.Win.C1Report
{
    internal static class Placeholder { }
}

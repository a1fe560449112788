// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): the scripts only import the namespace, so it holds an empty type.
namespace BehaviorDesigner.Runtime
{
    internal static class RuntimeNamespace
    {
    }
}

// Stands in for the attribute that newer frameworks provide and net48 lacks: the compiler
// recognizes it by name and calls the marked method from the module constructor.
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

/*
 * Declares an empty internal class with no members or state.
 */
namespace NativeModule;

internal class ThisModule
{
}

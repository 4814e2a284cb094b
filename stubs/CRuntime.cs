// Stand-in for the C runtime pieces the module calls: pointer encoding, the runtime's own exit
// work, and the questions and start that its module-load code asks of the native side. The module
// has no per-process and no native initializers, so there is nothing to start or to run at exit.
using System;

internal partial class Module1
{
    /// <summary>
    /// The per-process cookie that EncodePointer mixes into a pointer.
    /// </summary>
    private static readonly ulong s_pointerCookie = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);

    /// <summary>
    /// Whether _cexit has run.
    /// </summary>
    internal static bool s_cRuntimeExited;

    /// <summary>
    /// Encodes p with the process's cookie; DecodePointer gives p back.
    /// </summary>
    internal static unsafe void* EncodePointer(void* p)
    {
        return (void*)((ulong)p ^ s_pointerCookie);
    }

    internal static unsafe void* DecodePointer(void* p)
    {
        return (void*)((ulong)p ^ s_pointerCookie);
    }

    /// <summary>
    /// The C runtime's exit work without ending the process: this stand-in has none beyond
    /// marking it done.
    /// </summary>
    internal static void _cexit()
    {
        s_cRuntimeExited = true;
    }

    /// <summary>
    /// Whether the module has per-process initializers: it has none.
    /// </summary>
    internal static bool HasPerProcessInitializers()
    {
        return false;
    }

    /// <summary>
    /// Whether the module has native initializers: it has none.
    /// </summary>
    internal static bool HasNativeInitializers()
    {
        return false;
    }

    /// <summary>
    /// Starts the module in the default appdomain: nothing to start in this stand-in.
    /// </summary>
    internal static void StartDefaultDomain()
    {
    }
}

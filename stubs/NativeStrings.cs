// Stand-in for the host's AString: an 8-byte object holding the address of a NUL-terminated UTF-16
// buffer (null for the empty string), and the host's string functions the module calls.
using System;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    internal static unsafe ushort* GetNativeStringChars(AString* nativeString)
    {
        return *(ushort**)nativeString;
    }

    internal static unsafe void ConvertStringToNative(string managedString, AString* nativeString, ManagedProxyToNativeParameter convParam)
    {
        DestroyNativeString(nativeString);
        if (string.IsNullOrEmpty(managedString))
        {
            return;
        }
        char* chars = (char*)Marshal.AllocHGlobal((managedString.Length + 1) * sizeof(char));
        for (int i = 0; i < managedString.Length; i++)
        {
            chars[i] = managedString[i];
        }
        chars[managedString.Length] = '\0';
        *(char**)nativeString = chars;
    }

    /// <summary>
    /// Frees the string's buffer and leaves it empty.
    /// </summary>
    internal static unsafe void DestroyNativeString(AString* nativeString)
    {
        Marshal.FreeHGlobal((IntPtr)(*(void**)nativeString));
        *(void**)nativeString = null;
    }

    /// <summary>
    /// Sets h to fmt with each %s replaced by the next of the arguments (a null argument gives
    /// nothing) and each %% by %.
    /// </summary>
    internal static unsafe void FormatNativeStringCore(AString* h, char* fmt, ushort* arg1, ushort* arg2, ushort* arg3, ushort* arg4)
    {
        ushort*[] args = { arg1, arg2, arg3, arg4 };
        int next = 0;
        StringBuilder result = new StringBuilder();
        for (char* c = fmt; *c != '\0'; c++)
        {
            if (*c == '%' && c[1] == 's' && next < args.Length)
            {
                result.Append(new string((char*)args[next++]));
                c++;
            }
            else if (*c == '%' && c[1] == '%')
            {
                result.Append('%');
                c++;
            }
            else
            {
                result.Append(*c);
            }
        }
        ConvertStringToNative(result.ToString(), h, default);
    }

    /// <summary>
    /// Whether the two strings have the same characters.
    /// </summary>
    internal static unsafe bool NativeStringEquals(AString* left, AString* right)
    {
        return new string((char*)GetNativeStringChars(left)) == new string((char*)GetNativeStringChars(right));
    }
}

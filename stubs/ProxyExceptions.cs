// Stand-in for the host's managed proxy exceptions assembly (…Proxy.Exceptions): the function id
// that names where a failure was found, and the exception for a proxy whose object is gone.
using System;

namespace Autodesk.Revit.Proxy.Exceptions
{
    internal class FunctionIdProxy
    {
        internal readonly string File;
        internal readonly int Line;
        internal readonly string Function;

        internal FunctionIdProxy(string file, int line, string function)
        {
            File = file;
            Line = line;
            Function = function;
        }
    }

    internal class InvalidObjectExceptionProxy : Exception
    {
        internal readonly FunctionIdProxy FunctionId;

        internal InvalidObjectExceptionProxy(FunctionIdProxy functionId, string message)
            : base(message)
        {
            FunctionId = functionId;
        }
    }
}

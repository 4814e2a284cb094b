/*
 * Raises a module load failure that carries two exceptions: the usual inner one and a separate
 * nested one.
 */
using System;
using System.Runtime.Serialization;

namespace NativeModule;

[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
	public System.Exception NestedException { get; }

	protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
		: base(message, innerException)
	{
		// NestedException is getter-only, so only this constructor can set it.
		NestedException = nestedException;
	}
}

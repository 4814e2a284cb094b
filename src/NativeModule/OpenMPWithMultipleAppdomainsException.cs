/*
 * A serializable exception that carries no message or inner exception; only its type and
 * serialization data distinguish it.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace NativeModule;

[Serializable]
internal class OpenMPWithMultipleAppdomainsException : System.Exception
{
	protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public OpenMPWithMultipleAppdomainsException()
	{
	}
}

/*
 * Event-args proxy with no state of its own that chains its disposal into the
 * RevitAPISingleEventArgsProxy dispose pattern.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Events;

namespace Autodesk.Revit.Proxy.UI.Events;

internal class ThemeChangedEventArgsProxy : RevitAPISingleEventArgsProxy
{
	private void DisposeManaged()
	{
		ReleaseUnmanagedResources(true);
		GC.SuppressFinalize(this);
	}

	private void DisposeUnmanaged()
	{
		ReleaseUnmanagedResources(false);
	}

	internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	/// <summary>
	/// The return inside try still runs finally, so disposing true releases, suppresses
	/// finalization, then calls base.Dispose(true); the false path releases without suppression and
	/// calls base.Dispose(false).
	/// </summary>
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				DisposeManaged();
				return;
			}
			finally
			{
				base.Dispose(true);
			}
		}
		try
		{
			DisposeUnmanaged();
		}
		finally
		{
			base.Dispose(false);
		}
	}
}

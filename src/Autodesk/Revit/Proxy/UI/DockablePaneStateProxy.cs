/*
 * Owns a 32-byte native DockablePaneState outright, unlike the weak-link proxies.
 * getNativeObjectAsDockablePaneState returns the pointer or throws InvalidObjectExceptionProxy
 * once it has been released. ReleaseUnmanagedResources picks the deletion path from the disposing
 * flag: an explicit Dispose deletes the object at once, while the finalizer defers the deletion to
 * the native application when there is one.
 */
using System;
using System.Runtime.InteropServices;
using FunctionIdProxy = Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy;
using InvalidObjectExceptionProxy = Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy;

namespace Autodesk.Revit.Proxy.UI;

internal class DockablePaneStateProxy : IDisposable
{
	protected unsafe DockablePaneState* m_pOwnedObject;

	internal unsafe DockablePaneStateProxy(DockablePaneState* pObject)
	{
		m_pOwnedObject = pObject;
	}

	~DockablePaneStateProxy()
	{
		Dispose(false);
	}

	internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		DockablePaneState* ptr = m_pOwnedObject;
		if (ptr == null)
		{
			return;
		}
		// From Dispose the object is deleted immediately. From the finalizer, a running native
		// application takes it into its discarded-objects hospice for later deletion; without one,
		// it is deleted only when CanDeleteImmediately allows, and otherwise nothing here deletes
		// it.
		if (disposing)
		{
			Module1.delete(ptr, 32uL);
		}
		else if (Module1.GetNativeApplication() != null)
		{
			DiscardedObjectsHospice* hospice = Module1.GetDiscardedObjectsHospice(Module1.GetNativeApplication());
			Module1.addObjectForLaterDeletion(hospice, ptr);
		}
		else if (Module1.CanDeleteImmediately())
		{
			Module1.delete(ptr, 32uL);
		}
		// Cleared on every path that had a pointer, so a second release returns at the null check
		// and getValidObject throws from then on.
		m_pOwnedObject = null;
	}

	protected unsafe DockablePaneState* getValidObject()
	{
		DockablePaneState* result = m_pOwnedObject;
		if (result == null)
		{
			string text = "Cannot access disposed object of type DockablePaneState.";
			FunctionIdProxy functionId = new FunctionIdProxy("DockablePaneStateProxy.cs", 51, "Autodesk::Revit::Proxy::UI::DockablePaneStateProxy::getValidObject");
			throw new InvalidObjectExceptionProxy(functionId, text);
		}
		return result;
	}

	internal unsafe DockablePaneState* getNativeObjectAsDockablePaneState()
	{
		return getValidObject();
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleaseUnmanagedResources(disposing);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

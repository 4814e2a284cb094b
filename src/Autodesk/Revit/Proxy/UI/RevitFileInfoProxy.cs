/*
 * Owns a native RevitFileInfo pointer given at construction and frees it on disposal or
 * finalization. getValidObject returns that pointer or throws InvalidObjectExceptionProxy once it
 * has been released. Explicit disposal destroys the object immediately; from the finalizer it goes
 * to the application's discarded-objects hospice, or is destroyed directly only when no
 * application exists and CanDeleteImmediately allows it.
 */
using System;
using System.Runtime.InteropServices;
using FunctionIdProxy = Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy;
using InvalidObjectExceptionProxy = Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy;

namespace Autodesk.Revit.Proxy.UI;

internal class RevitFileInfoProxy : IDisposable
{
	protected unsafe RevitFileInfo* m_pOwnedObject;

	/// <summary>
	/// The proxy always takes ownership; a null pObject makes it behave as already disposed, so
	/// getValidObject throws.
	/// </summary>
	internal unsafe RevitFileInfoProxy(RevitFileInfo* pObject)
	{
		m_pOwnedObject = pObject;
	}

	~RevitFileInfoProxy()
	{
		Dispose(false);
	}

	private void DisposeManaged()
	{
		ReleaseUnmanagedResources(true);
		GC.SuppressFinalize(this);
	}

	private void DisposeUnmanaged()
	{
		ReleaseUnmanagedResources(false);
	}

	internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		RevitFileInfo* ptr = null;
		RevitFileInfo* ptr2 = m_pOwnedObject;
		if (ptr2 == null)
		{
			return;
		}
		if (disposing)
		{
			RevitFileInfo* ptr3 = m_pOwnedObject;
			Module1.DestroyRevitFileInfo(ptr3);
			Module1.delete(ptr3, 72uL);
		}
		else if (Module1.GetNativeApplication() != null)
		{
			DiscardedObjectsHospice* hospice = Module1.GetDiscardedObjectsHospice(Module1.GetNativeApplication());
			RevitFileInfo* ownedObject = m_pOwnedObject;
			Module1.DiscardRevitFileInfo(hospice, ownedObject);
		}
		else if (Module1.CanDeleteImmediately())
		{
			ptr = m_pOwnedObject;
			if (ptr != null)
			{
				Module1.DestroyRevitFileInfo(ptr);
				Module1.delete(ptr, 72uL);
			}
		}
		// Clearing the pointer makes later release calls return early and makes getValidObject
		// throw.
		m_pOwnedObject = null;
	}

	protected unsafe RevitFileInfo* getValidObject()
	{
		RevitFileInfo* result = m_pOwnedObject;
		if (result == null)
		{
			string text = "Cannot access disposed object of type RevitFileInfo.";
			FunctionIdProxy functionId = new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIRecentFileProxy.cpp", 487, "Autodesk::Revit::Proxy::UI::RevitFileInfoProxy::getValidObject");
			throw new InvalidObjectExceptionProxy(functionId, text);
		}
		return result;
	}

	internal unsafe RevitFileInfo* getNativeObjectAsRevitFileInfo()
	{
		return getValidObject();
	}

	/// <summary>
	/// Both branches funnel into ReleaseUnmanagedResources; only the true path suppresses
	/// finalization here, and public Dispose suppresses it again afterward.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleaseUnmanagedResources(true);
			GC.SuppressFinalize(this);
			return;
		}
		ReleaseUnmanagedResources(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

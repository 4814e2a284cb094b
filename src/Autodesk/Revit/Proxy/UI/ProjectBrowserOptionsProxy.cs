/*
 * Wraps a native ProjectBrowserOptions pointer either as an owned object this proxy frees or as a
 * borrowed one tracked through a weak reference. getValidObject prefers the owned pointer, falls
 * back to the weak reference, and throws InvalidObjectExceptionProxy when neither is live.
 * Explicit disposal destroys the owned object at once and disposes the weak reference;
 * finalization instead hands the object to the application's discarded-objects hospice, or
 * destroys it directly only when no application exists and immediate deletion is allowed.
 */
using System;
using System.Runtime.InteropServices;
using FunctionIdProxy = Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy;
using InvalidObjectExceptionProxy = Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy;

namespace Autodesk.Revit.Proxy.UI;

internal class ProjectBrowserOptionsProxy : IDisposable
{
	/// <summary>
	/// The weak reference is disposed in finally, so it is released even if freeing the owned
	/// object throws; the finalizer path leaves it untouched.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				DisposeManaged();
			}
			finally
			{
				((IDisposable)m_wpRefObject).Dispose();
			}
		}
		else
		{
			ReleaseUnmanagedResources(false);
		}
	}

	protected readonly ProjectBrowserOptionsWeakReference m_wpRefObject;

	protected unsafe ProjectBrowserOptions* m_pOwnedObject;

	/// <summary>
	/// When owned is false only the weak reference points at pObject and m_pOwnedObject stays null,
	/// so this proxy never frees a borrowed object.
	/// </summary>
	internal unsafe ProjectBrowserOptionsProxy(ProjectBrowserOptions* pObject, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		m_wpRefObject = new ProjectBrowserOptionsWeakReference();
		if (owned)
		{
			m_pOwnedObject = pObject;
		}
		else
		{
			m_wpRefObject.assign(pObject);
		}
	}

	~ProjectBrowserOptionsProxy()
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
		ProjectBrowserOptions* ptr = null;
		ProjectBrowserOptions* ptr2 = m_pOwnedObject;
		if (ptr2 == null)
		{
			return;
		}
		// Explicit disposal destroys and deletes the owned object immediately.
		if (disposing)
		{
			ProjectBrowserOptions* ptr3 = m_pOwnedObject;
			Module1.DestroyProjectBrowserOptions(ptr3);
			Module1.delete(ptr3, 32uL);
		}
		else if (Module1.GetNativeApplication() != null)
		{
			DiscardedObjectsHospice* hospice = Module1.GetDiscardedObjectsHospice(Module1.GetNativeApplication());
			ProjectBrowserOptions* ownedObject = m_pOwnedObject;
			Module1.DiscardProjectBrowserOptions(hospice, ownedObject);
		}
		else if (Module1.CanDeleteImmediately())
		{
			ptr = m_pOwnedObject;
			if (ptr != null)
			{
				Module1.DestroyProjectBrowserOptions(ptr);
				Module1.delete(ptr, 32uL);
			}
		}
		// Clearing the pointer makes any later call return at the null check, so repeated disposal
		// frees the object once.
		m_pOwnedObject = null;
	}

	public unsafe bool IsValidObject
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			// An owned pointer counts as valid without further checks; otherwise the weak
			// reference decides.
			bool flag = ((m_pOwnedObject != null) ? true : m_wpRefObject.isValid());
			// Keeps the proxy reachable until the check ends so the finalizer cannot release the
			// object mid-call.
			GC.KeepAlive(this);
			return flag;
		}
	}

	protected unsafe ProjectBrowserOptions* getValidObject()
	{
		ProjectBrowserOptions* ptr = m_pOwnedObject;
		if (ptr == null)
		{
			ptr = m_wpRefObject.getValidPtr();
		}
		if (ptr == null)
		{
			string text = "Cannot access disposed object of type ProjectBrowserOptions.";
			FunctionIdProxy functionId = new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIProjectBrowserOptionsProxy.cpp", 156, "Autodesk::Revit::Proxy::UI::ProjectBrowserOptionsProxy::getValidObject");
			throw new InvalidObjectExceptionProxy(functionId, text);
		}
		GC.KeepAlive(this);
		return ptr;
	}

	internal unsafe ProjectBrowserOptions* getNativeObjectAsProjectBrowserOptions()
	{
		return getValidObject();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

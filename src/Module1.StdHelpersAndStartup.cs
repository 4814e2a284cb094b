/*
 * Supports a mixed native/managed module with two kinds of helper. Small pointer helpers read and
 * write 8-byte pointer slots inside native containers. A startup and shutdown path tracks load
 * progress and reference counts. InitializeModuleLoad stores a phase message in a GCHandle slot,
 * raises the load count _loadCount and runs RunLoadPhases; if that fails, the stored message
 * becomes a ModuleLoadException. Unload events and ReleaseUnloadReference lower _loadCount and run
 * UninitializeModule only when it reaches zero. A lock object counted in _exitCount guards the
 * setup of the exit tables, which _initatexit_m and _initatexit_app_domain each create with 32
 * entries.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Writes the class pointer as a raw 8-byte value into the first slot of tuple and returns
    /// tuple, so the call can be chained; StoreExactClassPointer and StoreIterClassPointer use the
    /// same pattern, and LoadClassPointer reads the value back.
    /// </summary>
    internal static unsafe std.ClassPointerTuple* StoreClassPointer(std.ClassPointerTuple* tuple, ARuntimeClass** _This_arg)
    {
        *(long*)tuple = (long)_This_arg;
        return tuple;
    }

    /// <summary>
    /// Returns its argument unchanged, as do the other Return* helpers in this file.
    /// </summary>
    internal static unsafe std.ClassTreeValue* ReturnClassTreeValue(std.ClassTreeValue* _Val)
    {
        return _Val;
    }

    internal static unsafe std.piecewise_construct_t* ReturnPiecewiseTag(std.piecewise_construct_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ClassPointerTuple* ReturnClassPointer(std.ClassPointerTuple* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.IteratorState* ReturnNativeMarker(std.IteratorState* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards every argument unchanged to ConstructClassPointerPiecewise.
    /// </summary>
    internal static unsafe void ConstructAt(ClassTreeAllocator* _Al, std.ClassTreeValue* _Ptr, std.piecewise_construct_t* tag, std.ClassPointerTuple* first, std.IteratorState* second)
    {
        ConstructClassPointerPiecewise(_Al, _Ptr, tag, first, second);
    }

    /// <summary>
    /// Copies the 8-byte slot value from source into _Obj; no count is adjusted, so both slots then
    /// hold the same pointer.
    /// </summary>
    internal static unsafe void CopySharedHandle(std.aro** _Obj, std.aro** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static unsafe std.aro** ReturnSharedHandleRef(std.aro** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aro** ReturnSharedHandleRefAlt(std.aro** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Works as an exchange: if *_Val held A and *_New_val held B, afterwards *_Val holds B and A
    /// is returned, while *_New_val is left as it was.
    /// </summary>
    internal static unsafe std.aro* ExchangeSharedHandle(std.aro** _Val, void** _New_val)
    {
        long oldValue = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.aro*)oldValue;
    }

    internal static unsafe void ReleaseSharedHandle(std.aro** _Obj)
    {
    }

    internal static unsafe void DestroyAt(ClassTreeAllocator* _Al, std.ClassTreeValue* _Ptr)
    {
    }

    internal static unsafe std.ClassTreeData* ReturnClassTreeData(std.ClassTreeData* _Val)
    {
        return _Val;
    }

    internal static unsafe std.StringList* ReturnStringList(std.StringList* _Val)
    {
        return _Val;
    }

    internal static unsafe AString* ReturnStringValue(AString* _Val, LinkLoadResult* __unnamed001)
    {
        return _Val;
    }

    internal static unsafe ClassTreeAllocator* CastToAllocator(std.asm* value)
    {
        return (ClassTreeAllocator*)value;
    }

    internal static unsafe std.ClassTreeData* CastToClassTreeData(std.ClassTreePair* value)
    {
        return (std.ClassTreeData*)value;
    }

    internal static unsafe std.ClassPointerLess* CastToClassPointerLess(std.ClassTreePair* value)
    {
        return (std.ClassPointerLess*)value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLessThanPointer(std.ClassPointerLess* comparer, ARuntimeClass** _Left, ARuntimeClass** _Right)
    {
        return (ulong)(*(long*)_Left) < (ulong)(*(long*)_Right);
    }

    internal static unsafe StringListAllocator* CastToStringListAllocator(std.StringListPair* value)
    {
        return (StringListAllocator*)value;
    }

    /// <summary>
    /// Passes the same address to ClearStringList under two different pointer types.
    /// </summary>
    internal static unsafe void ClearStringListPair(std.StringListPair* value)
    {
        ClearStringList((std.StringList*)value, (StringListAllocator*)value);
    }

    internal static unsafe std.aqp* AllocateNodes(CoordinateSystems.aqo* allocator, ulong nObjects)
    {
        // Passes nObjects and 16 to AllocateNativeMemory and returns the result as std.aqp*.
        return (std.aqp*)AllocateNativeMemory(nObjects, 16ul);
    }

    internal static unsafe AString* CastToStringValue(std.StringListValue* _Val)
    {
        return (AString*)_Val;
    }

    internal static unsafe std.StringListValue* ReturnStringListValue(std.StringListValue* _Val)
    {
        return _Val;
    }

    internal static unsafe void ConstructStringAt(StringListAllocator* _Al, std.StringListValue* _Ptr, AString* key, LinkLoadResult* result)
    {
        ConstructStringResultPair(_Al, _Ptr, key, result);
    }

    internal static unsafe void CopyHandle(std.arh** _Obj, std.arh** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static unsafe std.arh** ReturnHandleRef(std.arh** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.arh** ReturnHandleRefAlt(std.arh** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ClassPointerTuple* StoreExactClassPointer(std.ClassPointerTuple* tuple, std._Exact_args_t __unnamed000, ARuntimeClass** _This_arg)
    {
        *(long*)tuple = (long)_This_arg;
        return tuple;
    }

    internal static unsafe std.aro** ReturnSharedRef(std.aro** _Val)
    {
        return _Val;
    }

    internal static unsafe std.aro** ReturnSharedRefAlt(std.aro** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the slot value as CopySharedHandle does, but also returns _Location so the call can
    /// be used as an assignment expression.
    /// </summary>
    internal static unsafe std.aro** AssignSharedHandle(std.aro** _Location, std.aro** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    internal static unsafe void DestroyNoOp(ClassTreeAllocator* allocator, std.ClassTreeValue* pointer)
    {
    }

    internal static unsafe std.arh* ExchangeHandle(std.arh** _Val, void** _New_val)
    {
        long oldValue = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.arh*)oldValue;
    }

    internal static unsafe void ReleaseHandle(std.arh** _Obj)
    {
    }

    internal static unsafe std.ClassTreeData* ReturnClassTreeDataRef(std.ClassTreeData* _Val)
    {
        return _Val;
    }

    internal static unsafe std.ClassPointerLess* CastToClassPointerLessFromAtd(std.atd* value)
    {
        return (std.ClassPointerLess*)value;
    }

    internal static unsafe uint GetClassTreeAllocatorMaxSize(ClassTreeAllocator* _Al)
    {
        return MaxTreeNodeCount(_Al);
    }

    internal static unsafe ClassTreeAllocator* CastToClassTreeAllocator(std.ClassTreePair* value)
    {
        return (ClassTreeAllocator*)value;
    }

    internal static unsafe StringListAllocator* CastToStringListAllocatorFromAte(std.ate* value)
    {
        return (StringListAllocator*)value;
    }

    internal static unsafe std.StringList* CastToStringList(std.StringListPair* value)
    {
        return (std.StringList*)value;
    }

    internal static unsafe std.StringEqualTo* CastToStringEqualTo(std.StringListPair* value)
    {
        return (std.StringEqualTo*)value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualString(std.StringEqualTo* comparer, AString* _Left, AString* _Right)
    {
        // The result depends entirely on NativeStringEquals; comparer plays no part in it.
        return NativeStringEquals(_Left, _Right);
    }

    internal static unsafe std.arh** ReturnHandleSlot(std.arh** _Val)
    {
        return _Val;
    }

    internal static unsafe std.arh** AssignHandleSlot(std.arh** _Location, std.arh** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    internal static unsafe std.ClassPointerIterator* StoreIterClassPointer(std.ClassPointerIterator* iterator, ARuntimeClass** _Arg)
    {
        *(long*)iterator = (long)_Arg;
        return iterator;
    }

    internal static unsafe std.StringList* ReturnStringListRef(std.StringList* _Val)
    {
        return _Val;
    }

    internal static unsafe ClassTreeAllocator* CastToClassTreeAllocatorFromAsm(std.asm* value)
    {
        return (ClassTreeAllocator*)value;
    }

    /// <summary>
    /// Stores the pointer returned by AllocateTreeHeadNode in the first 8 bytes of value,
    /// overwriting whatever was there.
    /// </summary>
    internal static unsafe void InitializeClassTreePair(std.ClassTreePair* value)
    {
        *(long*)value = (long)AllocateTreeHeadNode((ClassTreeAllocator*)value);
    }

    internal static unsafe std.StringEqualTo* CastToStringEqualToFromAtq(std.atq* value)
    {
        return (std.StringEqualTo*)value;
    }

    internal static unsafe uint GetStringListAllocatorMaxSize(StringListAllocator* _Al)
    {
        return MaxListNodeCount(_Al);
    }

    internal static unsafe StringListAllocator* CastToStringListAllocatorAlt(std.StringListPair* value)
    {
        return (StringListAllocator*)value;
    }

    internal static unsafe ARuntimeClass** LoadClassPointer(std.ClassPointerTuple* _Tuple)
    {
        return (ARuntimeClass**)(*(long*)_Tuple);
    }

    internal static unsafe std.arh* ExchangeHandleSlots(std.arh** _Val, std.arh** _New_val)
    {
        long oldValue = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.arh*)oldValue;
    }

    internal static unsafe std.ClassPointerLess* ReturnClassPointerLessRef(std.ClassPointerLess* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std._Zero_then_variadic_args_t* ReturnZeroTag(std._Zero_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe StringListAllocator* CastToStringListAllocatorFromAteAlt(std.ate* value)
    {
        return (StringListAllocator*)value;
    }

    /// <summary>
    /// Same pattern as InitializeClassTreePair: the pointer returned by AllocateListHeadNode
    /// overwrites the first 8 bytes of value.
    /// </summary>
    internal static unsafe void ResetStringListPair(std.StringListPair* value)
    {
        *(long*)value = (long)AllocateListHeadNode((StringListAllocator*)value);
    }

    internal static unsafe std.ClassPointerTuple* ReturnClassPointerTupleRef(std.ClassPointerTuple* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aro* ExchangeSharedValue(std.aro** _Val, std.aro** _New_val)
    {
        long oldValue = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.aro*)oldValue;
    }

    internal static unsafe void CopySharedValue(std.aro** _Obj, std.aro** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static unsafe std.StringEqualTo* ReturnStringEqualToRef(std.StringEqualTo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe ClassTreeAllocator* ReturnClassTreeAllocatorRef(ClassTreeAllocator* value)
    {
        return value;
    }

    internal static unsafe std.aro** AssignSharedValue(std.aro** _Location, std.aro** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    internal static unsafe void CopyHandleValue(std.arh** _Obj, std.arh** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static unsafe StringListAllocator* ReturnStringListAllocatorRef(StringListAllocator* value)
    {
        return value;
    }

    internal static unsafe std.arh** ReturnHandleAlt(std.arh** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.arh** AssignHandleAlt(std.arh** _Location, std.arh** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    internal static uint MaxUnsignedValue()
    {
        return uint.MaxValue;
    }

    internal static unsafe std.IteratorState* ReturnNativeMarkerExact(std.IteratorState* marker, std._Exact_args_t A_0)
    {
        return marker;
    }

    /// <summary>
    /// Returns the pointer to the smaller value, and _Left on a tie. Example: *_Left = 3 and
    /// *_Right = 7 returns _Left; *_Left = 9 and *_Right = 4 returns _Right.
    /// </summary>
    internal static unsafe uint* MaxUIntPointer(uint* _Left, uint* _Right)
    {
        uint* result;
        if (*_Right >= *_Left)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    internal static unsafe bool* ReturnBoolPointer(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void NoOpIteratorBase(std._Iterator_base0* iterator, void* A_0)
    {
    }

    internal static unsafe bool* ReturnBoolPointerAlt(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void CopyUInt32Elements(void* toObj, void* fromObj, ulong count)
    {
        // Converts the element count to bytes at 4 bytes each, so 10 elements become 40 bytes, and
        // passes that count for both buffers. The multiplication is unchecked, so counts of 2^62
        // or more wrap around.
        ulong byteCount = count * 4ul;
        memcpy_s(toObj, byteCount, fromObj, byteCount);
    }

    internal static unsafe void NoOpUInt32Release(ulong A_0, void* A_1)
    {
    }

    internal static unsafe void CopyUInt64Elements(void* toObj, void* fromObj, ulong count)
    {
        // Same as CopyUInt32Elements but with 8 bytes per element, so 10 elements become 80 bytes.
        ulong byteCount = count * 8ul;
        memcpy_s(toObj, byteCount, fromObj, byteCount);
    }

    internal static unsafe void NoOpUInt64Release(ulong A_0, void* A_1)
    {
    }

    internal static unsafe ARuntimeClass* GetBaseClass(ARuntimeClass* pClass)
    {
        return GetBaseRuntimeClass(pClass);
    }

    internal static unsafe void DisposeInvalidOperation(InvalidOperationException* exception)
    {
        // Hands the exception to DestroyNativeException through its ApplicationException view;
        // DisposeExternalApplication does the same for its own type.
        DestroyNativeException((ApplicationException*)exception);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsInvalidOperationHandled(InvalidOperationException* exception)
    {
        // Reports false for every exception passed in.
        return false;
    }

    internal static unsafe void DisposeExternalApplication(ExternalApplicationException* exception)
    {
        DestroyNativeException((ApplicationException*)exception);
    }

    internal static unsafe void delete(void* A_0, void* A_1, e.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* PlacementNewTagged(ulong __unnamed000, void* _Where, e.__clr_placement_new_t __unnamed002)
    {
        // Placement form: no memory is allocated, and the given address is returned as it is.
        return _Where;
    }

    internal static void ThrowNestedLoadFailure(System.Exception innerException, System.Exception nestedException)
    {
        // Always throws. The message says that a second failure happened after the first load
        // failure, and the exception carries both the original and the nested exception.
        throw new NativeModule.ModuleLoadExceptionHandlerException(
            NativeModule.ModuleLoadException.Nested,
            innerException,
            nestedException);
    }

    internal static void ThrowLoadFailure(string errorMessage)
    {
        throw new NativeModule.ModuleLoadException(errorMessage);
    }

    internal static void ThrowLoadFailure(string errorMessage, System.Exception innerException)
    {
        throw new NativeModule.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUnloadHandler(System.EventHandler handler)
    {
        NativeModule.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint reason;

        // Reads the reason saved in __scrt_native_dllmain_reason; reasons 0 and 1 give false and
        // every other value gives true.
        reason = __scrt_native_dllmain_reason;
        switch (reason)
        {
            case 0:
            case 1:
                return false;
        }
        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        System.GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        bool result = false;
        // Operator precedence groups this as (HasPerProcessInitializers() &&
        // !_perProcessInitialized) || (HasNativeInitializers() && !_nativeInitialized && state is
        // uninitialized), so the startup-state check belongs only to the second branch.
        if (HasPerProcessInitializers() && !_perProcessInitialized
            || HasNativeInitializers() && !_nativeInitialized
                && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
        {
            result = true;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return _moduleInitialized;
    }

    internal static void ResetInitState()
    {
        // Each of the reset helpers below puts one static back to its starting value: _initState
        // gates OnUnloadEvent, _pendingExitCode makes it run only once, and the Progress fields
        // return to NotStarted.
        _initState = 0;
    }

    internal static void ResetPendingExitCode()
    {
        _pendingExitCode = 0;
    }

    internal static void ClearIsInitialized()
    {
        _isInitialized = false;
    }

    internal static void ResetDefaultAppDomainProgress()
    {
        _defaultAppDomainProgress = NativeModule.Progress.NotStarted;
    }

    internal static void ResetLockProgressA()
    {
        _lockProgressA = NativeModule.Progress.NotStarted;
    }

    internal static void ResetUnloadRegistrationProgress()
    {
        _unloadRegistrationProgress = NativeModule.Progress.NotStarted;
    }

    internal static void ResetLockProgressB()
    {
        _lockProgressB = NativeModule.Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(NativeModule.LanguageSupport* languageSupport)
    {
        // The message is stored before StartDefaultDomain runs, so if StartDefaultDomain throws,
        // the caught failure reports this phase's text through GetErrorMessage.
        SetErrorMessage((LoadMessageHandle*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");

        StartDefaultDomain();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(NativeModule.LanguageSupport* languageSupport)
    {
        // The message is stored first so that a failure during handler registration reports this
        // phase.
        SetErrorMessage((LoadMessageHandle*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");

        RegisterUnloadHandler(new System.EventHandler(OnUnloadEvent));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int RunExitCallbacks(void* cookie)
    {
        // Runs the exit callbacks, then clears _perProcessInitialized and _nativeInitialized.
        // _cexit and the return to the uninitialized startup state happen only when
        // _nativeInitializedByModule was set, and clearing _nativeInitializedByModule makes a
        // second call skip them.
        _exit_callback();
        _perProcessInitialized = false;
        if (_nativeInitializedByModule)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;

            _nativeInitializedByModule = false;
        }
        _nativeInitialized = false;

        return 0;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void OnUnloadEvent(object A_0, System.EventArgs A_1)
    {
        // Runs at most once, and only when _initState is nonzero: the first caller swaps
        // _pendingExitCode from 0 to 1, and later callers see 1 and return. The app exit callback
        // always runs, but UninitializeModule runs only when this decrement brings _loadCount to
        // zero, for example from 1 to 0.
        if (_initState != 0 && Interlocked.Exchange(ref _pendingExitCode, 1) == 0)
        {
            bool shouldUninitialize;
            shouldUninitialize = Interlocked.Decrement(ref _loadCount) == 0;
            RunAppExitCallback();
            if (shouldUninitialize)
                UninitializeModule();
        }
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void ReleaseUnloadReference(NativeModule.LanguageSupport* languageSupport, System.Exception innerException)
    {
        // Undoes the _loadCount increment of a failed load. Any exception raised during this
        // cleanup is rethrown as a nested load failure with innerException kept as the primary
        // cause, so the first error is not lost.
        try
        {
            bool shouldUninitialize;
            shouldUninitialize = Interlocked.Decrement(ref _loadCount) == 0;

            RunAppExitCallback();

            if (shouldUninitialize)
                UninitializeModule();
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedLoadFailure(innerException, nestedException);
        }
        catch
        {
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    [SecurityCritical]
    internal static unsafe NativeModule.LanguageSupport* AllocateHandle(NativeModule.LanguageSupport* languageSupport)
    {
        // Gives the slot in languageSupport a fresh GCHandle. Every SetErrorMessage and
        // GetErrorMessage call needs this slot allocated first, and FreeHandle releases it.
        AllocGCHandle((LoadMessageHandle*)languageSupport);
        return languageSupport;
    }

    [SecurityCritical]
    internal static unsafe void FreeHandle(NativeModule.LanguageSupport* languageSupport)
    {
        FreeGCHandle((LoadMessageHandle*)languageSupport);
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void InitializeModuleLoad(NativeModule.LanguageSupport* languageSupport)
    {
        // Records whether _loadCount was raised, so the catch blocks undo the count only when this
        // call actually added to it.
        bool incremented = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((LoadMessageHandle*)languageSupport, "The C++ module failed to load.\n");

            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag are set together inside finally, which runs to
            // completion, so incremented is true exactly when _loadCount was raised.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref _loadCount);
                incremented = true;
            }

            // RunLoadPhases does the actual load; any exception it throws reaches the handlers
            // below.
            RunLoadPhases(languageSupport);
        }
        catch (System.Exception outerException)
        {
            // Releases the reference first, then throws ModuleLoadException with whichever phase
            // message is in the slot at the time of the failure.
            if (incremented)
            {
                ReleaseUnloadReference(languageSupport, outerException);
            }
            ThrowLoadFailure(GetErrorMessage((LoadMessageHandle*)languageSupport), outerException);
        }
        catch
        {
            // Handles exceptions that do not derive from System.Exception the same way, but with
            // no inner exception to attach.
            if (incremented)
            {
                ReleaseUnloadReference(languageSupport, null);
            }
            ThrowLoadFailure(GetErrorMessage((LoadMessageHandle*)languageSupport), (System.Exception)null);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe string GetErrorMessage(LoadMessageHandle* handleSlot)
    {
        // The slot holds the GCHandle's IntPtr as an 8-byte value; the target is cast to string,
        // so it must be a string or null.
        System.IntPtr handlePointer = new System.IntPtr(*(long*)handleSlot);
        GCHandle gch = (GCHandle)handlePointer;
        return (string)gch.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe LoadMessageHandle* SetErrorMessage(LoadMessageHandle* handleSlot, string message)
    {
        System.IntPtr handlePointer = new System.IntPtr(*(long*)handleSlot);
        GCHandle gch = (GCHandle)handlePointer;
        // Replaces the handle's target in place, so the slot value itself never changes.
        gch.Target = message;
        return handleSlot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGCHandle(LoadMessageHandle* handleSlot)
    {
        System.IntPtr handlePointer = new System.IntPtr(*(long*)handleSlot);
        GCHandle gch = (GCHandle)handlePointer;
        // After the handle is freed, the slot is zeroed so that it no longer holds the freed
        // value.
        gch.Free();

        *(long*)handleSlot = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe LoadMessageHandle* AllocGCHandle(LoadMessageHandle* handleSlot)
    {
        // Allocates a normal-strength handle with a null target; SetErrorMessage fills in the
        // message later.
        System.IntPtr handleAsInt = (System.IntPtr)GCHandle.Alloc(null);
        *(long*)handleSlot = (long)handleAsInt.ToPointer();
        return handleSlot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe System.ValueType GetStoredValue()
    {
        // Returns the GCHandle rebuilt from _exitHandlePointer, boxed as a ValueType, or null when
        // no pointer is stored.
        if (_exitHandlePointer != null)
        {
            System.IntPtr handlePointer = new System.IntPtr(_exitHandlePointer);
            return (System.ValueType)GCHandle.FromIntPtr(handlePointer);
        }
        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void SetStoredValue(object value)
    {
        // Clears the cached pointer before AllocStateLockHandle stores the new value.
        _exitHandlePointer = null;
        AllocStateLockHandle(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasStoredValue()
        => GetStateLockObject() != null;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void IncrementStateRef()
    {
        // The first call creates the lock object and starts the count at 0, so after it returns
        // _exitCount is 1; each later call only adds 1.
        if (!HasStoredValue())
        {
            SetStoredValue(new object());
            _exitCount = 0;
        }
        _exitCount = _exitCount + 1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementStateRef()
    {
        _exitCount = _exitCount - 1;
        // Reaching zero calls FreeStateLockHandle; for example, after two increments the second
        // decrement triggers it.
        if (_exitCount == 0)
        {
            FreeStateLockHandle();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterStateLock()
    {
        // Locks on the object returned by GetStateLockObject(); the same thread must call
        // ExitStateLock to release it.
        Monitor.Enter(GetStateLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitStateLock()
    {
        Monitor.Exit(GetStateLockObject());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterStateLock()
    {
        bool result = false;
        // Locks only when the object exists; the return value tells the caller whether a matching
        // TryExitStateLock is needed.
        if (HasStoredValue())
        {
            EnterStateLock();
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitStateLock()
    {
        bool result = false;
        if (HasStoredValue())
        {
            ExitStateLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IncrementAndCheck()
    {
        // IncrementStateRef creates the lock object when it is missing, so the result reports
        // whether it exists after the increment.
        IncrementStateRef();
        return HasStoredValue();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementState()
    {
        DecrementStateRef();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool inAppDomain = true;
        int status = 0;
        // Only when IncrementAndCheck reports true does this allocate a 256-byte block, which
        // holds 256 / 8 = 32 pointer entries. The start and end pointers both get the encoded
        // block address, so the list starts empty, and status becomes 1.
        if (IncrementAndCheck() == inAppDomain)
        {
            System.IntPtr p;
            p = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(p.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 256 / 8;
            status = 1;
        }
        return status;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        bool inAppDomain = true;
        // Same setup for the app-domain exit list, except that it returns 1 even when no table is
        // allocated.
        if (IncrementAndCheck() == inAppDomain)
        {
            System.IntPtr p;
            p = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(p.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 256 / 8;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // The module that holds NativeModule.ThisModule is the one whose metadata tokens
        // ResolveMethodPointer resolves.
        return typeof(NativeModule.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.IntPtr methodEntry;
        System.RuntimeMethodHandle methodHandle;
        System.ModuleHandle module = GetThisModuleHandle();
        // Treats the pointer value as a metadata token: its numeric value is cast to int, resolved
        // to a method in this module, and that method's native entry point is returned.
        methodHandle = module.ResolveMethodHandle((int)(nint)methodToken);
        methodEntry = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)methodEntry.ToPointer();
    }

    /// <summary>
    /// Whether the module is initialized: RunLoadPhases sets it once the load phases have run, and
    /// UninitializeModule clears it when the last load lets go.
    /// </summary>
    internal static bool _moduleInitialized;

    /// <summary>
    /// Whether the per-process initializers have run; RunExitCallbacks clears it. The module has
    /// none (HasPerProcessInitializers), so nothing sets it.
    /// </summary>
    internal static bool _perProcessInitialized;

    /// <summary>
    /// Number of loads that hold the module: InitializeModuleLoad raises it, and an unload event
    /// or a failed load lowers it; whichever brings it to zero runs UninitializeModule.
    /// </summary>
    internal static int _loadCount;

    /// <summary>
    /// Whether this module started the native initializers itself, so that RunExitCallbacks must
    /// run _cexit for them. The module has none (HasNativeInitializers), so nothing sets it.
    /// </summary>
    internal static bool _nativeInitializedByModule;

    /// <summary>
    /// Whether the native initializers have run; RunExitCallbacks clears it.
    /// </summary>
    internal static bool _nativeInitialized;

    /// <summary>
    /// Encoded start of the process exit list that _initatexit_m makes; _exit_callback runs and
    /// frees it. The list pointers are typed void* rather than delegate*&lt;void&gt;*: Mono aborts
    /// when a field or local has a pointer-to-function-pointer type.
    /// </summary>
    internal static unsafe void* __onexitbegin_m;

    /// <summary>
    /// Number of entries the process exit list has room for; zero when there is no list.
    /// </summary>
    internal static ulong __exit_list_size;

    /// <summary>
    /// Encoded end of the process exit list: one past its last registered entry.
    /// </summary>
    internal static unsafe void* __onexitend_m;

    /// <summary>
    /// Nonzero once this load has finished its phases; OnUnloadEvent acts only then.
    /// </summary>
    internal static int _initState;

    /// <summary>
    /// Set to 1 by the first OnUnloadEvent that acts, so that later ones return.
    /// </summary>
    internal static int _pendingExitCode;

    /// <summary>
    /// Whether this load has finished its phases.
    /// </summary>
    internal static bool _isInitialized;

    /// <summary>
    /// Progress of the default-appdomain phase of RunLoadPhases.
    /// </summary>
    internal static NativeModule.Progress _defaultAppDomainProgress;

    /// <summary>
    /// Progress of the unload-registration phase of RunLoadPhases.
    /// </summary>
    internal static NativeModule.Progress _unloadRegistrationProgress;

    /// <summary>
    /// Progress of phases that run under the state lock; no phase of this file sets them, only
    /// the reset helpers do.
    /// </summary>
    internal static NativeModule.Progress _lockProgressA;

    internal static NativeModule.Progress _lockProgressB;

    /// <summary>
    /// Number of holders of the state lock object: IncrementStateRef adds one, and
    /// DecrementStateRef takes one away and frees the object at zero.
    /// </summary>
    internal static int _exitCount;

    /// <summary>
    /// The IntPtr of the GCHandle that keeps the state lock object, or null when there is none.
    /// </summary>
    internal static unsafe void* _exitHandlePointer;

    /// <summary>
    /// Encoded start of the app-domain exit list that _initatexit_app_domain makes;
    /// _app_exit_callback runs and frees it.
    /// </summary>
    internal static unsafe void* __onexitbegin_app_domain;

    /// <summary>
    /// Encoded end of the app-domain exit list: one past its last registered entry.
    /// </summary>
    internal static unsafe void* __onexitend_app_domain;

    /// <summary>
    /// Number of entries the app-domain exit list has room for; zero when there is no list.
    /// </summary>
    internal static ulong __exit_list_size_app_domain;

    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// The reason of the native DllMain call in progress; uint.MaxValue when there is none, so
    /// __scrt_is_safe_for_managed_code reports true.
    /// </summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    /// <summary>
    /// The module's start, called from its module constructor: gives a LanguageSupport on the
    /// stack its message handle, runs InitializeModuleLoad and always frees the handle.
    /// </summary>
    [ModuleInitializer]
    [SecurityCritical]
    internal static unsafe void ModuleConstructor()
    {
        NativeModule.LanguageSupport languageSupport = default;
        AllocateHandle(&languageSupport);
        try
        {
            InitializeModuleLoad(&languageSupport);
        }
        finally
        {
            FreeHandle(&languageSupport);
        }
    }

    /// <summary>
    /// Runs the load phases in order, each recording its progress, registers the module's bridge
    /// creators, and then marks the module initialized, which arms OnUnloadEvent. A phase that
    /// throws leaves its message in the slot for InitializeModuleLoad to report.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void RunLoadPhases(NativeModule.LanguageSupport* languageSupport)
    {
        _defaultAppDomainProgress = NativeModule.Progress.Started;
        InitializeDefaultAppDomain(languageSupport);
        _defaultAppDomainProgress = NativeModule.Progress.Finished;

        _unloadRegistrationProgress = NativeModule.Progress.Started;
        RegisterUnloadEvents(languageSupport);
        _unloadRegistrationProgress = NativeModule.Progress.Finished;

        Autodesk.Revit.Proxy.UI.IContextMenuCreatorBridgeCreator.create();
        Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBridgeCreator.create();

        _isInitialized = true;
        _moduleInitialized = true;
        _initState = 1;
    }

    /// <summary>
    /// Uninitializes the module once its last load lets go: runs the exit callbacks and clears
    /// _moduleInitialized.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void UninitializeModule()
    {
        RunExitCallbacks(null);
        _moduleInitialized = false;
    }

    /// <summary>
    /// Keeps value behind a new normal-strength GCHandle and stores the handle's IntPtr in
    /// _exitHandlePointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void AllocStateLockHandle(object value)
    {
        _exitHandlePointer = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// Returns the object kept behind _exitHandlePointer, or null when no handle is stored.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe object GetStateLockObject()
    {
        if (_exitHandlePointer != null)
        {
            return GCHandle.FromIntPtr(new System.IntPtr(_exitHandlePointer)).Target;
        }
        return null;
    }

    /// <summary>
    /// Frees the handle behind _exitHandlePointer and clears the pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeStateLockHandle()
    {
        if (_exitHandlePointer != null)
        {
            GCHandle.FromIntPtr(new System.IntPtr(_exitHandlePointer)).Free();
            _exitHandlePointer = null;
        }
    }

    /// <summary>
    /// Runs and frees the app-domain exit list. The list pointers are cleared first, so a second
    /// call, or a call when _initatexit_app_domain made no list, does nothing.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void _app_exit_callback()
    {
        if (__exit_list_size_app_domain == 0)
        {
            return;
        }
        void** begin = (void**)DecodePointer(__onexitbegin_app_domain);
        void** end = (void**)DecodePointer(__onexitend_app_domain);
        __onexitbegin_app_domain = null;
        __onexitend_app_domain = null;
        __exit_list_size_app_domain = 0;

        RunExitList(begin, end);
    }

    /// <summary>
    /// Runs and frees the process exit list that _initatexit_m makes, in the same way as
    /// _app_exit_callback.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void _exit_callback()
    {
        if (__exit_list_size == 0)
        {
            return;
        }
        void** begin = (void**)DecodePointer(__onexitbegin_m);
        void** end = (void**)DecodePointer(__onexitend_m);
        __onexitbegin_m = null;
        __onexitend_m = null;
        __exit_list_size = 0;

        RunExitList(begin, end);
    }

    /// <summary>
    /// Calls the entries from end - 1 down to begin, so the last registered runs first, as atexit
    /// does. An entry holds an encoded function pointer; an empty one holds null or the encoded
    /// null. The calls run under the state lock; afterwards the block (made by AllocHGlobal) is
    /// freed and the list's count on the lock object, taken when the list was made, is released.
    /// </summary>
    [SecurityCritical]
    private static unsafe void RunExitList(void** begin, void** end)
    {
        bool locked = TryEnterStateLock();
        try
        {
            while (--end >= begin)
            {
                if (*end == null)
                {
                    continue;
                }
                void* function = DecodePointer(*end);
                *end = null;
                if (function != null)
                {
                    ((delegate*<void>)function)();
                }
            }
        }
        finally
        {
            Marshal.FreeHGlobal(new System.IntPtr(begin));
            if (locked)
            {
                ExitStateLock();
            }
            DecrementState();
        }
    }
}

// Stand-in for the C++ standard library internals that Module1.StdHelpersAndStartup.cs calls:
// the node allocation, construction and reset of the containers whose helper structs the module
// compiles in. Layouts:
// the set of runtime classes is a tree whose container holds its head node; a tree node is left,
// parent and right node pointers, a color byte and an is-nil byte, then its value (an
// ARuntimeClass*) at offset 32. The list of string/result pairs holds its head node; a list node
// is next and prev node pointers, then its value (an AString followed by a LinkLoadResult) at
// offset 16. A head node links to itself when the container is empty. A runtime class keeps its
// base class in its first slot; a native exception keeps its message (an AString) in its first.
internal partial class Module1
{
    private const ulong StdTreeNodeSize = 40;
    private const ulong StdListNodeSize = 32;

    /// <summary>
    /// Constructs the value at _Ptr piecewise: the runtime class pointer that first refers to,
    /// and nothing from the empty second.
    /// </summary>
    internal static unsafe void ConstructClassPointerPiecewise(ClassTreeAllocator* _Al, std.ClassTreeValue* _Ptr, std.piecewise_construct_t* tag, std.ClassPointerTuple* first, std.IteratorState* second)
    {
        *(ARuntimeClass**)_Ptr = *LoadClassPointer(first);
    }

    /// <summary>
    /// Resets the list whose head node list holds: destroys and frees every node after the head
    /// and links the head back to itself.
    /// </summary>
    internal static unsafe void ClearStringList(std.StringList* list, StringListAllocator* _Al)
    {
        byte* head = *(byte**)list;
        byte* node = *(byte**)head;
        while (node != head)
        {
            byte* next = *(byte**)node;
            DestroyNativeString((AString*)(node + 16));
            delete(node, StdListNodeSize);
            node = next;
        }
        *(byte**)head = head;
        *(byte**)(head + 8) = head;
    }

    /// <summary>
    /// Constructs the string/result pair at _Ptr: a copy of key's characters, then result.
    /// </summary>
    internal static unsafe void ConstructStringResultPair(StringListAllocator* _Al, std.StringListValue* _Ptr, AString* key, LinkLoadResult* result)
    {
        *(void**)_Ptr = null;
        ConvertStringToNative(new string((char*)GetNativeStringChars(key)), (AString*)_Ptr, default);
        *(LinkLoadResult*)((AString*)_Ptr + 1) = *result;
    }

    /// <summary>
    /// The largest number of tree nodes the allocator can hand out.
    /// </summary>
    internal static unsafe uint MaxTreeNodeCount(ClassTreeAllocator* _Al)
    {
        return (uint)(uint.MaxValue / StdTreeNodeSize);
    }

    /// <summary>
    /// Allocates the head node of an empty tree: its links point at itself, it is black and nil.
    /// </summary>
    internal static unsafe void* AllocateTreeHeadNode(ClassTreeAllocator* _Al)
    {
        byte* head = (byte*)@new(StdTreeNodeSize);
        *(byte**)head = head;
        *(byte**)(head + 8) = head;
        *(byte**)(head + 16) = head;
        head[24] = 1;
        head[25] = 1;
        return head;
    }

    /// <summary>
    /// The largest number of list nodes the allocator can hand out.
    /// </summary>
    internal static unsafe uint MaxListNodeCount(StringListAllocator* _Al)
    {
        return (uint)(uint.MaxValue / StdListNodeSize);
    }

    /// <summary>
    /// Allocates the head node of an empty list: its next and prev point at itself.
    /// </summary>
    internal static unsafe void* AllocateListHeadNode(StringListAllocator* _Al)
    {
        byte* head = (byte*)@new(StdListNodeSize);
        *(byte**)head = head;
        *(byte**)(head + 8) = head;
        return head;
    }

    /// <summary>
    /// The base class of pClass.
    /// </summary>
    internal static unsafe ARuntimeClass* GetBaseRuntimeClass(ARuntimeClass* pClass)
    {
        return *(ARuntimeClass**)pClass;
    }

    /// <summary>
    /// Destroys a native exception: frees its message. The caller frees its block.
    /// </summary>
    internal static unsafe void DestroyNativeException(ApplicationException* exception)
    {
        DestroyNativeString((AString*)exception);
    }
}

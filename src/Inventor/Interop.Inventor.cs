namespace Inventor
{
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Collections;



    /// <summary>The members of this interface provide exposure of the documents enumerator collection.</summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Item")]
    [Guid("ACE59077-7778-11D4-8DD8-0010B541CAA8")]
    [TypeIdentifier]
    public interface DocumentsEnumerator : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Same DISPID_NEWENUM binding as the file descriptor collection; without the marshaler the
        /// returned IEnumVARIANT could not be used as an IEnumerator by foreach.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>The members of this interface provide exposure of a file and the file descriptors it references.</summary>
    [Guid("6E5CDAB2-6BA5-4EAD-B357-78646BE0A813")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface File
    {
        /// <summary>Provides a read-only property that returns a FileDescriptorsEnumerator object containing the file descriptors this file references.</summary>
        /// <returns>FileDescriptorsEnumerator object.</returns>
        [DispId(50407171)]
        FileDescriptorsEnumerator ReferencedFileDescriptors { [DispId(50407171), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>The members of this interface provide exposure of the file descriptors enumerator collection.</summary>
    [Guid("C64DD969-DCB0-4FA9-AD0A-E09744466D61")]
    [ComImport]
    [DefaultMember("Item")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface FileDescriptorsEnumerator : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM DISPID_NEWENUM slot, so foreach over this collection reaches the
        /// server's IEnumVARIANT; the custom marshaler wraps that as an IEnumerator, and "new"
        /// hides IEnumerable.GetEnumerator so this COM-backed version is the one called.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }


    /// <summary>The members of this interface provide exposure of the file descriptor object, which represents a file referenced by another file.</summary>
    [Guid("67CF708B-CA38-419D-8016-19CEAA5FBB7D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface FileDescriptor
    {
        /// <summary>Provides a read-only property that returns the reference full name(and path)</summary>
        /// <returns>String</returns>
        [DispId(50407681)]
        string FullFileName { [DispId(50407681), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>Provides a read-only property that returns true if the reference is missing</summary>
        /// <returns>Boolean</returns>
        [DispId(50407688)]
        bool ReferenceMissing { [DispId(50407688), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get; }

    }

    /// <summary>
    /// The Guid and TypeIdentifier scope and name must match the server's type library exactly, or
    /// type equivalence with other embedded copies of this enum fails.
    /// </summary>
    [Guid("70109AAE-63C1-11D2-B78B-0060B0EC020B")]
    [TypeIdentifier("D98A091D-3A0F-4C3E-B36E-61F62068D488", "Inventor.HandlingCodeEnum")]
    public enum HandlingCodeEnum
    {
        /// <summary>
        /// These values are passed to and from the server as numbers, so they must stay as they
        /// are; renaming a member is harmless but renumbering breaks the contract.
        /// </summary>
        kEventHandled = 513,
        /// <summary>
        /// Sits one above kEventHandled; the three codes must stay consecutive exactly as the
        /// server defines them.
        /// </summary>
        kEventNotHandled = 514,
        /// <summary>
        /// Highest code of the set; reordering the members is harmless as long as each value is
        /// kept.
        /// </summary>
        kEventCanceled = 515
    }



}

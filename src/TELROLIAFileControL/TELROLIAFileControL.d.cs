/*
 * Declares, as a COM interop interface, the _NSFile members the backup page calls: open a file,
 * filter, set a bookmark, read a field and close.
 */
namespace TELROLIAFileControL
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;




    /// <summary>
    /// TypeIdentifier marks the interface for COM type equivalence, and the Guid must match the
    /// component's interface identifier.
    /// </summary>
    [ComImport, Guid("6E2FB752-45AC-4B16-BAAB-DE57CD8E1140"), TypeIdentifier]
    public interface _NSFile
    {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027105)]
        void set_BookMark([In, Out] ref int BookMark);

        /// <summary>
        /// Both path arguments are passed by reference as BSTR strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610809432)]
        int OpenFile([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FileName, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string TableDirectory);
        /// <summary>
        /// Returns a VARIANT as dynamic, which is why callers can assign the result to a string;
        /// Offset defaults to 0 when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027097)]
        [return: MarshalAs(UnmanagedType.Struct)]
        dynamic get_KField([In, Out] ref short FieldNo, [In, Out, Optional, DefaultParameterValue((short)0)] ref short Offset);



        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610809466)]
        void CloseDB();

        /// <summary>
        /// Parameters is passed in only, as a BSTR.
        /// </summary>
        [DispId(1610809476)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Filter([MarshalAs(UnmanagedType.BStr), In] string Parameters);
    }
}

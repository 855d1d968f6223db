#pragma warning disable CS1591

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ActiveDs
{
    [ComImport, Guid("FD8256D0-FD15-11CE-ABC4-02608C9E7553"), TypeIdentifier]
    public interface IADs
    {
        [DispId(2)]
        string Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
        }
        [DispId(3)]
        string Class
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            get;
        }
        /// <summary>
        /// Reserves two vtable slots between Class and Parent so that Parent and Schema land at
        /// their native positions; without it, calls would reach the wrong methods.
        /// </summary>
        void _VtblGap1_2();
        [DispId(6)]
        string Parent
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            get;
        }
        [DispId(7)]
        string Schema
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            get;
        }
    }

    /// <summary>
    /// Container interface; only Delete is declared, the placeholder keeps the slots of the eight
    /// members before it (Count, _NewEnum, Filter get/set, Hints get/set, GetObject, Create).
    /// </summary>
    [ComImport, Guid("001677D0-FD16-11CE-ABC4-02608C9E7553"), TypeIdentifier]
    public interface IADsContainer
    {
        void _VtblGap1_8();
        /// <summary>
        /// Deletes a child object named by its class and relative name, for example class "group"
        /// with "CN=Group1".
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void Delete([In, MarshalAs(UnmanagedType.BStr)] string bstrClassName, [In, MarshalAs(UnmanagedType.BStr)] string bstrRelativeName);
    }

    [ComImport, Guid("B2BD0902-8878-11D1-8C21-00C04FD8D503"), TypeIdentifier]
    public interface IADsDeleteOps
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void DeleteObject([In] int lnFlags);
    }

    [ComImport, Guid("9068270B-0939-11D1-8BE1-00C04FD8D503"), TypeIdentifier]
    public interface IADsLargeInteger
    {
        /// <summary>
        /// The two halves form one 64-bit value: HighPart 1 with LowPart 0 is 4294967296. LowPart
        /// is signed, so a low word above 2147483647 reads as negative.
        /// </summary>
        [DispId(2)]
        int HighPart
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set;
        }
        [DispId(3)]
        int LowPart
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set;
        }
    }

    /// <summary>
    /// The LargeInteger coclass (CLSID 927971F5-0939-11D1-8BE1-00C04FD8D503), seen through its
    /// default interface IADsLargeInteger.
    /// </summary>
    [ComImport, Guid("9068270B-0939-11D1-8BE1-00C04FD8D503"), TypeIdentifier]
    public interface LargeInteger : IADsLargeInteger
    {
    }
}

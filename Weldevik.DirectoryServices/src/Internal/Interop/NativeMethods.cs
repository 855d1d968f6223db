/*
 * Opens directory objects through the native ADsOpenObject function and builds COM large-integer
 * values. OpenAdsObject passes the path, credentials and authentication flags to the private
 * wrapper, which maps a missing entry point to Errors.AdsiNotInstalled. A nonzero result, or an
 * object without IADs, yields null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using ActiveDs;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.Interop
{
    [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
    internal static class NativeMethods
    {
        [DllImport("activeds.dll", EntryPoint = "ADsOpenObject", CharSet = CharSet.Unicode)]
        private static extern int _ADsOpenObject(
            [MarshalAs(UnmanagedType.LPWStr)] string path,
            [MarshalAs(UnmanagedType.LPWStr)] string userName,
            [MarshalAs(UnmanagedType.LPWStr)] string password,
            int flags,
            ref Guid iid,
            [MarshalAs(UnmanagedType.Interface)] out object ppObject);

        internal static IADs OpenAdsObject(string path, string userName, string password, AuthenticationTypes authenticationTypes)
        {
            Guid iid = new Guid("00000000-0000-0000-C000-000000000046");

            // The flags are the AuthenticationTypes bits cast to int.
            if (OpenAdsObject(path, userName, password, (int)authenticationTypes, ref iid, out object adsObject) != 0)
            {
                return null;
            }

            return adsObject as IADs;
        }

        internal static IADsLargeInteger CreateLargeInteger(long value)
        {
            Guid clsid = new Guid("927971F5-0939-11D1-8BE1-00C04FD8D503");

            LargeInteger largeInteger = (LargeInteger)Activator.CreateInstance(Marshal.GetTypeFromCLSID(clsid))!;
            // Splits the 64-bit value into two 32-bit halves. The high part is the upper 32 bits,
            // and shifting left then right by 32 keeps the lower 32 bits. So 0x1_0000_0005 gives
            // HighPart 1 and LowPart 5, and -1 gives -1 for both.
            largeInteger.HighPart = unchecked((int)(value >> 32));
            largeInteger.LowPart = unchecked((int)((value << 32) >> 32));

            return largeInteger;
        }

        private static int OpenAdsObject(string path, string userName, string password, int flags, ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object nativeObject)
        {
            try
            {
                return _ADsOpenObject(path, userName, password, flags, ref iid, out nativeObject);
            }
            catch (EntryPointNotFoundException)
            {
                throw Errors.AdsiNotInstalled();
            }
        }
    }
}

/*
 * Wraps three private constant strings and exposes each one both as text and as encoded bytes. The
 * three classes are identical apart from their constant. Code encodes the string again on every
 * read, so each caller gets a new array. Encoding.Default depends on the runtime and the system
 * settings, so non-ASCII characters could encode differently on another machine.
 */
using System.Text;

namespace DllLicenseMan.LicenseInfo
{
    public class VendorCode
    {
        private const string vendorCodeString = @"VENDOR_CODE_PLACEHOLDER";
		
        /// <summary>
        /// Builds a fresh array on each get. A caller that modifies the bytes does not affect the
        /// constant or other callers.
        /// </summary>
        public static byte[] Code
        {
            get
            { return System.Text.Encoding.Default.GetBytes(vendorCodeString); }
        }

        public static string CodeToString
        {
            get { return VendorCode.vendorCodeString; }
        }
    }
	
    /// <summary>
    /// Same shape as VendorCode, backed by its own constant.
    /// </summary>
    public class VendorCodeDemo
    {
        private const string vendorCodeString = @"DEMO_VENDOR_CODE_PLACEHOLDER"; 
		
        public static byte[] Code
        {
            get
            { return System.Text.Encoding.Default.GetBytes(vendorCodeString); }
        }

        public static string CodeToString
        {
            get { return VendorCodeDemo.vendorCodeString; }
        }
    }

    /// <summary>
    /// Same shape again, with a third separate constant.
    /// </summary>
    public class SW_VendorCode
    {
        private const string vendorCodeString = @"SW_VENDOR_CODE_PLACEHOLDER";

        public static byte[] Code
        {
            get
            { return System.Text.Encoding.Default.GetBytes(vendorCodeString); }
        }

        public static string CodeToString
        {
            get { return SW_VendorCode.vendorCodeString; }
        }
    }
}

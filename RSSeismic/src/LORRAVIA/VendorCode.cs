/*
 * Supplies the vendor code string to the licensing library through a static property, marked with
 * the HASP Envelope attribute that requests protection and encryption.
 */
using Aladdin.HASP.Envelope;

namespace LORRAVIA
{
    [EnvelopeMethodProtectionAttributes(
        Protect = true,
        FeatureId = 0,
        Encrypt = true,
        MinCodeSizeForProtection = 2,
        SymbolObfuscation = EnvelopeSymbolObfuscation.Medium)]
    internal class VendorCode
    {
        internal static string Code
        {
            get
            {
                return @"VENDOR_CODE_PLACEHOLDER";
            }
        }
    }
}

// Stand-in for Aladdin.HASP.Envelope (the protection tool's attribute library, not served here): the
// attribute and enum this program marks its code with. They only mark code; nothing reads them.
namespace Aladdin.HASP.Envelope
{
    public enum EnvelopeSymbolObfuscation
    {
        None,
        Medium,
        FullAndFormat,
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class EnvelopeMethodProtectionAttributes : Attribute
    {
        public bool Protect { get; set; }
        public int FeatureId { get; set; }
        public bool Encrypt { get; set; }
        public int MinCodeSizeForProtection { get; set; }
        public EnvelopeSymbolObfuscation SymbolObfuscation { get; set; }
    }
}

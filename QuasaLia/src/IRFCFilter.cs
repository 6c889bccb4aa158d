/*
 * A settable byte filter that QuasaLiaTree copies onto nodes when adding them.
 */
namespace QuasaLia;

public interface IRFCFilter
{
    public byte filter { get; set; }
}

/*
 * Exposes an optional theme icon lookup string, which may be null.
 */
namespace QuasaLia;

public interface IHaveThemeIconLookup
{
    public string? themeIconLookup { get; }
}

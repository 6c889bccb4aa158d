/*
 * A named filter whose byte Value QuasaLiaTree uses as a bit mask.
 */
namespace QuasaLia;

public interface IQuasaLiaTreeFilter
{
    byte Value { get; }

    string Name { get; }
}

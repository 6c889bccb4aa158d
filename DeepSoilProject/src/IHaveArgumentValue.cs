/*
 * Exposes a data point's argument and value as untyped objects.
 */
namespace DeepSoilProject
{
    public interface IHaveArgumentValue
    {
        object GetArgument();
        object GetValue();
    }
}

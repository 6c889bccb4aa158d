namespace DeepSoilProject
{
    /// <summary>
    /// The parameters of a target-spectrum request; each spectrum service reads its own concrete
    /// type.
    /// </summary>
    public interface ISpectraParameters
    {
    }
}

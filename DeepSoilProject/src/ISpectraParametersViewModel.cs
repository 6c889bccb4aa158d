/*
 * A view model that gives a description and returns its spectra parameters model.
 */
using QuasaLia;

namespace DeepSoilProject
{
    public interface ISpectraParametersViewModel : IQuasaLia
    {
        string Description { get;}

        public ISpectraParameters GetParametersModel();
    }
}

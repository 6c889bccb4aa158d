/*
 * A soil model given by a DLL path and a list of parameters.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IUserDefinedModel : ISoilModel {
    string dllPath { get; }
    IList<double> parameters { get; }
}

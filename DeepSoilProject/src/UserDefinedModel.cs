/*
 * Presents a soil layer to the compute-file writer as a user-defined model, built on the shared
 * soil model base class.
 */
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

public class UserDefinedModel : SoilModelBase, IUserDefinedModel
{
    public UserDefinedModel(ISoilLayer model) : base(model)
    {
    }

    public string dllPath => throw new NotImplementedException("Not implemented in UI yet");
    public IList<double> parameters => throw new NotImplementedException("Not implemented in UI yet");
}

namespace DeepSoilProject.Results
{
    /// <summary>
    /// Runs the finite element engine on the input.json of a motion's result folder. It keeps the
    /// motion list and the process handling of the one-dimensional engine: "% N" progress lines on
    /// standard output, exit code 0 on success and -2 on a licence error.
    /// </summary>
    public class FEMEngineVM : DeepSoilEngineVM
    {
        public FEMEngineVM(Project project) : base(project)
        {
        }
    }
}

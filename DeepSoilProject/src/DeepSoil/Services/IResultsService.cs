namespace DeepSoilProject.DeepSoil.Services
{
    using global::ResultsServiceDefinition;
    using ProtoBuf.Grpc;
    using System.Threading.Tasks;

    /// <summary>
    /// Service contract as clients see it. Every method takes a request message and a call context
    /// that has a default, so callers may leave it out. The outcome, any error text and the table
    /// all travel inside the response message.
    /// </summary>
    public interface IResultsService
    {
        /// <summary>
        /// Retrieves a table representing strain convergence values.
        /// </summary>
        /// <param name="request">The shared motion identifier request containing the motion id.</param>
        /// <param name="context">Client call context.</param>
        Task<GetStrainConvergenceTableResponse> GetStrainConvergenceTable(MotionIDRequest request, CallContext context = default);

        /// <summary>
        /// Retrieves the fourier spectrum profile parameters used at the given control point for a modelID and motionID.
        /// </summary>
        /// <param name="request">The shared motion identifier request containing the motion id.</param>
        /// <param name="context">Client call context.</param>
        Task<GetFourierSpectrumTableResponse> GetFourierSpectrumTable(MotionIDRequest request, CallContext context = default);

        /// <summary>
        /// Retrieves a table representing displacement values history for nodes without physical damage.
        /// </summary>
        /// <param name="request">The RTD descriptor containing the model ID, profile name, and motion name.</param>
        /// <param name="context">Client call context.</param>
        Task<GetRealTimeDisplacementTableResponse> GetRealTimeDisplacementTable(GetRealTimeDisplacementTableRequest request, CallContext context = default);
    }
}

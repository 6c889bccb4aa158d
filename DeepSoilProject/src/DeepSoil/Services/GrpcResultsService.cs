namespace DeepSoilProject.DeepSoil.Services
{
    using global::ResultsServiceDefinition;
    using ProtoBuf.Grpc;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Every method catches all exceptions and reports them in the reply, so a failure reaches the
    /// client as Success false with a message, not as a call fault. Nothing is awaited, so each
    /// method runs to completion before its task is returned.
    /// </summary>
    public class GrpcResultsService : IResultsService
    {
        /// <summary>
        /// Retrieves a table representing strain convergence values.
        /// </summary>
        /// <param name="request">The shared motion identifier request containing the motion id.</param>
        /// <param name="context">Client call context.</param>
        public async Task<GetStrainConvergenceTableResponse> GetStrainConvergenceTable(MotionIDRequest request, CallContext context = default)
        {
            var response = new GetStrainConvergenceTableResponse();

            // Reading the request fields happens inside the try, so a null request also ends in an
            // error reply.
            try
            {
                var computeFileHelper = new ComputeFileHelper(request.MotionID);
                var tableHelper = new ResultsHelper(computeFileHelper);

                var table = tableHelper.GetStrainConvergenceTable();
                // Success is set before the copy, but the catch sets it back to false if copying
                // throws.
                response.Success = true;
                response.Table = new DataTable
                {
                    TableName = table.TableName
                };
                response.Table.Columns.AddRange(table.ColumnNames);
                response.Table.Rows.AddRange(table.Rows);
            }
            catch (Exception ex)
            {
                response.Success = false;
                // Only the exception message is sent; the stack trace and inner exceptions stay on
                // the server. Warnings are left empty on both paths.
                response.ErrorMessage = $"An error occurred while getting the strain convergence values: {ex.Message}";
            }

            return response;
        }

        /// <summary>
        /// Retrieves the fourier spectrum profile parameters used at the given control point for a modelID and motionID.
        /// </summary>
        /// <param name="request">The shared motion identifier request containing the motion id.</param>
        /// <param name="context">Client call context.</param>
        public async Task<GetFourierSpectrumTableResponse> GetFourierSpectrumTable(MotionIDRequest request, CallContext context = default)
        {
            var response = new GetFourierSpectrumTableResponse();

            try
            {
                var table = ResultsHelper.GetFourierSpectrumTable(request.MotionID);

                response.Success = true;
                response.Table = new DataTable
                {
                    TableName = table.TableName
                };
                response.Table.Columns.AddRange(table.ColumnNames);
                response.Table.Rows.AddRange(table.Rows);
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.ErrorMessage = $"An error occurred while getting the fourier spectrum table: {ex.Message}";
            }

            return response;
        }

        /// <summary>
        /// Retrieves a table representing displacement values history for nodes without physical damage.
        /// </summary>
        /// <param name="request">The RTD descriptor containing the model ID, profile name, and motion name.</param>
        /// <param name="context">Client call context.</param>
        public async Task<GetRealTimeDisplacementTableResponse> GetRealTimeDisplacementTable(GetRealTimeDisplacementTableRequest request, CallContext context = default)
        {
            var response = new GetRealTimeDisplacementTableResponse();

            try
            {
                // Load the model results file. 
                var projectFileHelper = new ProjectFileHelper(request.ModelID);
                // Any failure to locate or read the results file for the model ends in the catch
                // below.
                var writer = ModelResultWriter.Read(projectFileHelper.GetModelResultsFilePath(), false);

                var profileName = request.ProfileName;
                var motionName = request.MotionName;

                // Get the displacements and update unit and number format.
                var table = writer.RealTimeResultWriter.GetDisplacementTimeSeriesDataTableLegacy(profileName, motionName, true);
                // Must run before the copy below, because the reply carries the table as it stands
                // at copy time.
                table.ApplyUnitAndNumberFormatChange();

                // Convert to Table
                response.Success = true;
                response.Table = new DataTable
                {
                    TableName = table.TableName
                };
                response.Table.Columns.AddRange(table.ColumnNames);
                response.Table.Rows.AddRange(table.Rows);
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.ErrorMessage = $"An error occurred while getting the real time displacement table: {ex.Message}";
            }

            return response;
        }
    }
}

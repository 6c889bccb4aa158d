/*
 * Exposes the mean profile settings of a DeepSoil session and builds the layer rows for the mean
 * profile COV selection. Each method first connects to the local server and finds the session by
 * SessionID. A failure returns a response whose ErrorMessage describes it; these methods set no
 * Success flag, so an empty ErrorMessage is the success signal. The setter writes five properties
 * onto ProjectModel.MeanProfile and saves, and the getter reads the same five back, mapping CovV
 * to CovVran, Ah to AutoCorrelationLengthHran and Av to AutoCorrelationLengthV. The selection
 * method joins the COV table's two layer id lists with layer names from GetProjectLayersAsync.
 */
using System.Net.NetworkInformation;
using MeanProfileSoilLayerDataServiceDefinition;
using Dallatix;
using CreateCoSoilLayerSelectionRequest = MeanProfileSoilLayerDataServiceDefinition.CreateCoSoilLayerSelectionRequest;
using CreateCoSoilLayerSelectionResponse = MeanProfileSoilLayerDataServiceDefinition.CreateCoSoilLayerSelectionResponse;
using CreateCoSoilLayerSelectionResult = MeanProfileSoilLayerDataServiceDefinition.CreateCoSoilLayerSelectionResult;
using CreateCoSoilLayerSelectionRow = MeanProfileSoilLayerDataServiceDefinition.CreateCoSoilLayerSelectionRow;
using GetMeanProfileSettingsRequest = MeanProfileSoilLayerDataServiceDefinition.GetMeanProfileSettingsRequest;
using GetMeanProfileSettingsResponse = MeanProfileSoilLayerDataServiceDefinition.GetMeanProfileSettingsResponse;
using SetMeanProfileSettingsRequest = MeanProfileSoilLayerDataServiceDefinition.SetMeanProfileSettingsRequest;
using SetMeanProfileSettingsResponse = MeanProfileSoilLayerDataServiceDefinition.SetMeanProfileSettingsResponse;

namespace DeepSoilProject;

public partial class DeepSoilClient
{
    /// <summary>
    /// Sets the Mean Profile Settings (COV_H, COV_V, A_H, A_V, soil unit weight method).
    /// </summary>
    /// <param name="request">request</param>
    /// <param name="cancellationToken"> cancellation token </param>
#pragma warning disable CS8618 
    public async Task<SetMeanProfileSettingsResponse> SetMeanProfileSettingsAsync(SetMeanProfileSettingsRequest request, CancellationToken cancellationToken = default)
#pragma warning restore CS8618 
    {
        SetMeanProfileSettingsResponse result;

        if (!await TryToConnectToLocalRSClientServer())
        {
            // SessionID is echoed on each failure path here, while CreateCoSoilLayerSelectionAsync
            // returns only the message.
            result = new SetMeanProfileSettingsResponse
            {
                SessionID = request.SessionID,
                ErrorMessage = $"Deepsoil is unable to connect to a local server at Port: {PortNumberInUse}"
            };

            return result;
        }

        var deepSoilSession = await FindAndAccessDeepSoilSession(request.SessionID);

        if (deepSoilSession == null)
        {
            result = new SetMeanProfileSettingsResponse
            {
                SessionID = request.SessionID,
                ErrorMessage = $"Deepsoil is unable to find the Session: {request.SessionID}"
            };
            return result;
        }

        try
        {
            // All five assignments and the save share one try. An exception from any of them
            // returns only SessionID and the exception message, and the assignments already made
            // stay on the in-memory model without being saved.
            deepSoilSession.ProjectModel.MeanProfile.CovH = request.CovH;
            deepSoilSession.ProjectModel.MeanProfile.CovVran = request.CovV;
            deepSoilSession.ProjectModel.MeanProfile.AutoCorrelationLengthHran = request.Ah;
            deepSoilSession.ProjectModel.MeanProfile.AutoCorrelationLengthV = request.Av;
            // The integer is cast straight to the enum, and C# does not check that the value is a
            // defined member, so any number is stored as given.
            deepSoilSession.ProjectModel.MeanProfile.SoilUnitWeightMethod = (MeanProfile.SoilUnitWeightMethodType)request.SoilUnitWeightMethodType;

            deepSoilSession.SaveModels();

            // The success response echoes the request's values instead of reading them back from
            // the model.
            result = new SetMeanProfileSettingsResponse
            {
                ErrorMessage = "",
                SessionID = request.SessionID,
                CovH = request.CovH,
                CovV = request.CovV,
                Ah = request.Ah,
                Av = request.Av,
                SoilUnitWeightMethodType = request.SoilUnitWeightMethodType
            };
        }

        catch (Exception ex)
        {
            result = new SetMeanProfileSettingsResponse
            {
                SessionID = request.SessionID,
                ErrorMessage = ex.Message
            };

            return result;
        }
        return result;
    }
    /// <summary>
    /// This function gets the settings for DeepSoil's mean profile.
    /// </summary>
    /// <param name="request"> request parameters for the Session</param>
    /// <param name="cancellationToken"> cancellation token </param>
#pragma warning disable CS8618 
    public async Task<GetMeanProfileSettingsResponse> GetMeanProfileSettingsAsync(GetMeanProfileSettingsRequest request, CancellationToken cancellationToken = default)

    {
        GetMeanProfileSettingsResponse result;

        if (!await TryToConnectToLocalRSClientServer())
        {
            result = new GetMeanProfileSettingsResponse
            {
                SessionID = request.SessionID, ErrorMessage = $"Deepsoil is unable to connect to a local server at Port: {PortNumberInUse}"
            };

            return result;
        }

        var deepSoilSession = await FindAndAccessDeepSoilSession(request.SessionID);

        if (deepSoilSession == null)
        {
            result = new GetMeanProfileSettingsResponse
            {
                SessionID = request.SessionID,
                ErrorMessage = $"Deepsoil is unable to find the Session: {request.SessionID}"
            };
            return result;
        }

        // Reads the same five properties the setter writes and converts the enum back to its
        // integer. There is no try here, so an exception from the model propagates to the caller.
        result = new GetMeanProfileSettingsResponse
        {
            ErrorMessage = "",
            SessionID = request.SessionID,
            CovH = deepSoilSession.ProjectModel.MeanProfile.CovH,
            CovV = deepSoilSession.ProjectModel.MeanProfile.CovVran,
            Ah = deepSoilSession.ProjectModel.MeanProfile.AutoCorrelationLengthHran,
            Av = deepSoilSession.ProjectModel.MeanProfile.AutoCorrelationLengthV,
            SoilUnitWeightMethodType = (int)deepSoilSession.ProjectModel.MeanProfile.SoilUnitWeightMethod
        };

        return result;
    }

    /// <summary>
    /// Creates the COV Selection for the Mean Profile Page
    /// </summary>
    /// <param name="request">request</param>
    /// <param name="cancellationToken"> cancellation token </param>
#pragma warning disable CS8618 
    public async Task<CreateCoSoilLayerSelectionResponse> CreateCoSoilLayerSelectionAsync(CreateCoSoilLayerSelectionRequest request, CancellationToken cancellationToken = default)

#pragma warning restore CS8618 
    {
        CreateCoSoilLayerSelectionResponse result;

        if (!await TryToConnectToLocalRSClientServer())
        {
            result = new CreateCoSoilLayerSelectionResponse
            {
                ErrorMessage = $"Deepsoil is unable to connect to a local server at Port: {PortNumberInUse}"
            };

            return result;
        }

        var deepSoilSession = await FindAndAccessDeepSoilSession(request.SessionID);

        if (deepSoilSession == null)
        {
            result = new CreateCoSoilLayerSelectionResponse
            {
                ErrorMessage = $"Deepsoil is unable to find the Session: {request.SessionID}"
            };

            return result;
        }

        // gets all the project layers
        var projectLayerResponse = await GetProjectLayersAsync(new GetProjectLayersRequest
        {
            SessionID = request.SessionID
        });

        // A non-empty ErrorMessage from GetProjectLayersAsync is passed through unchanged as this
        // method's error.
        if (projectLayerResponse.ErrorMessage != "")
        {
            result = new CreateCoSoilLayerSelectionResponse
            {
                ErrorMessage = projectLayerResponse.ErrorMessage
            };

            return result;
        }

        // Make sure that the projectLayer response is not empty, they Soil Layers are defined.
        if(projectLayerResponse.Layers.Count == 0)
        {
            result = new CreateCoSoilLayerSelectionResponse
            {
                ErrorMessage = $"Deepsoil is unable to find any Soil Layers in the Session: {request.SessionID}. Please add some soil layers."
            };

            return result;
        }

        // filled with CreateCoSoilLayerSelectionResult objects
        var results = new List<CreateCoSoilLayerSelectionResult>();

        // Update each row selection based on the contents of the Cov Table loaded in the Deepsoil Model
        foreach (var layerId in deepSoilSession.ProjectModel.MeanProfile.COVTable.CovStandardLayerIds)
        {
            // The name stays empty when no project layer has this id, and the row is still added.
            var name = "";

            // Linear search for each id; the first layer with a matching LayerId supplies the
            // name, so duplicate ids in the layer list resolve to the earliest one.
            foreach (var layer in projectLayerResponse.Layers)
            {
                if (layer.LayerId == layerId)
                {
                    name = layer.Name;
                    break;
                }
            }

            // Standard-list ids are marked in column 2. E.g. standard ids [A] and calculated ids
            // [B, C] give rows A (Column2Selected), then B and C (Column1Selected), in that order.
            results.Add(new CreateCoSoilLayerSelectionResult
            {
                Row = new CreateCoSoilLayerSelectionRow
                {
                    LayerId  = layerId,
                    Name = name
                },
                Column2Selected = true 
            });
        }

        // The calculated list uses the same name lookup but marks column 1, so an id present in
        // both lists yields two rows.
        foreach (var layerId in deepSoilSession.ProjectModel.MeanProfile.COVTable.CovCalculatedLayerIds)
        {
            var name = "";

            foreach (var layer in projectLayerResponse.Layers)
            {
                if (layer.LayerId == layerId)
                {
                    name = layer.Name;
                    break;
                }
            }

            results.Add(new CreateCoSoilLayerSelectionResult
            {
                Row = new CreateCoSoilLayerSelectionRow
                {
                    LayerId = layerId,
                    Name = name
                },
                Column1Selected = true 
            });
        }

        // The collection initializer adds the whole list to Results in standard-then-calculated
        // order. The earlier empty check covers project layers only, so an empty COV table with
        // layers present succeeds with no rows.
        result = new CreateCoSoilLayerSelectionResponse
        {
            ErrorMessage = "",
            Results = { results }
        };

        return result;
    }
}

/*
 * Reads and replaces the undrained shear strength curve of one soil layer in a DeepSoil project.
 * Both methods follow the same path. They connect to the local server, look up the session by the
 * request's ProjectId, then fetch the layer by LayerID and cast it to a soil layer. Each failure
 * becomes a response with Success false and a message. Points cross between the request and
 * DeepSoil with X and Y swapped, and the getter swaps them back, so a set followed by a get
 * returns the caller's orientation. Only the setter saves the session's models.
 */
using MeanProfileSoilLayerDataServiceDefinition;
using Dallatix;

namespace DeepSoilProject;

public partial class DeepSoilClient
{
    /// <summary>
    /// This function sets the shear strength values for a given layer.
    /// </summary>
    /// <param name="setShearStrengthValuesRequest">request parameters</param>
    /// <param name="cancellationToken"> cancellation token </param>
#pragma warning disable CS8618 
    public async Task<SetShearStrengthValuesResponse> SetShearStrengthValuesAsync(SetShearStrengthValuesRequest setShearStrengthValuesRequest, CancellationToken cancellationToken = default)

#pragma warning restore CS8618  
    {
        SetShearStrengthValuesResponse result;

        // The connection is checked before anything else; when it fails, no session lookup is
        // attempted.
        if (!await TryToConnectToLocalRSClientServer())
        {
            result = new SetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Deepsoil is unable to connect to a local server at Port: {PortNumberInUse}"
            };

            return result;
        }

        // A null session means no session matched the ProjectId, and it is reported here instead
        // of being dereferenced below.
        var deepSoilSession = await FindAndAccessDeepSoilSession(setShearStrengthValuesRequest.ProjectId);

        if (deepSoilSession == null)
        {
            result = new SetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Deepsoil is unable to find the Session: {setShearStrengthValuesRequest.ProjectId}"
            };
            return result;
        }

        Layers.Soil soilLayer;
        try
        {
            // Any exception from the lookup or from the cast to Layers.Soil lands in the catch
            // below, so an unknown LayerID and a non-soil layer both get the same "is not type
            // soil" message.
            soilLayer = (Layers.Soil)deepSoilSession.ProjectModel.Layers.Get(setShearStrengthValuesRequest.LayerID);
        }
        catch (Exception e)
        {
            result = new SetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Error: {setShearStrengthValuesRequest.LayerID} is not type soil: " + e.Message
            };

            return result;
        }

        List<Point2D> deepSoilPoints = [];

        // Each request point is copied with its coordinates swapped, e.g. a request point X=3,
        // Y=40 becomes Point2D X=40, Y=3. An empty Points list gives an empty list, which is still
        // passed to SetPoints.
        foreach (var point in setShearStrengthValuesRequest.Points)
        {
            var newDeepsoilPoint = new Point2D
            {
                X = point.Y,
                Y = point.X
            };
            deepSoilPoints.Add(newDeepsoilPoint);
        }
        
        try
        {
            // The whole list is handed over in one call; if it throws, the error text is returned
            // and SaveModels is not reached.
            soilLayer.UndrainedStrength.SetPoints(deepSoilPoints);
        }
        catch (Exception e)
        {
            result = new SetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = "Unable to set the point data: "+ e.Message
            };
            
            return result;
        }
        
        // Saving happens only after SetPoints has returned without an exception.
        deepSoilSession.SaveModels();

        result = new SetShearStrengthValuesResponse
        {
            Success = true,
            ErrorMessage = ""
        };
        return result;
    }

    /// <summary>
    /// This function retrieves the shear strength values for a given layer.
    /// </summary>
    /// <param name="getShearStrengthValuesRequest">request parameters</param>
    /// <param name="cancellationToken"> cancellation token </param>
#pragma warning disable CS8618 
    public async Task<GetShearStrengthValuesResponse> GetShearStrengthValuesAsync(GetShearStrengthValuesRequest getShearStrengthValuesRequest, CancellationToken cancellationToken = default)
#pragma warning restore CS8618 
    {
        GetShearStrengthValuesResponse result;

        if (!await TryToConnectToLocalRSClientServer())
        {
            result = new GetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Deepsoil is unable to connect to a local server at Port: {PortNumberInUse}"
            };

            return result;
        }

        var deepSoilSession = await FindAndAccessDeepSoilSession(getShearStrengthValuesRequest.ProjectId);

        if (deepSoilSession == null)
        {
            result = new GetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Deepsoil is unable to find the Session: {getShearStrengthValuesRequest.ProjectId}"
            };
            return result;
        }

        Layers.Soil soilLayer;
        try
        {
            soilLayer = (Layers.Soil)deepSoilSession.ProjectModel.Layers.Get(getShearStrengthValuesRequest.LayerID);
        }
        catch (Exception e)
        {
            result = new GetShearStrengthValuesResponse
            {
                Success = false,
                ErrorMessage = $"Error: {getShearStrengthValuesRequest.LayerID} is not type soil: " + e.Message
            };

            return result;
        }


        // The points are read as stored in the layer; the loop below swaps X and Y back and
        // narrows each to float.
        var points = soilLayer.UndrainedStrength.GetPoints();

        var results = new GetShearStrengthValuesResponse
        {
            Success = true,
            ErrorMessage = ""
        };

        foreach (var point in points)
        {
            // Undoes the setter's swap, e.g. Point2D X=40, Y=3 becomes a response point X=3, Y=40.
            results.Points.Add(new VaryWithDepthPoint
            {
                X = (float)point.Y,
                Y = (float)point.X
            });
        }

        return results;
    }
}

namespace DeepSoilProject.Results;

/// <summary>
/// Builds database label names from result table label definitions.
/// </summary>
public static class DatabaseLabelResolver
{
    /// <summary>
    /// Builds a layer-specific database label, for example <c>LAYER1_ACCEL</c>.
    /// </summary>
    /// <param name="layerIndex">The one-based layer index used as the label prefix.</param>
    /// <param name="dataLabel">The database data label to suffix after the layer prefix.</param>
    /// <returns>The combined database label.</returns>
    public static string GetLayerDataLabel(int layerIndex, string dataLabel)
        => $"{LayerLabel.Layer.FileString}{layerIndex}_{dataLabel}";
}

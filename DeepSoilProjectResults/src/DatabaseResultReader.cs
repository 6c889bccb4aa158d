/*
 * Reads rows of the DeepSoil result tables through a caller-supplied open SQLiteConnection and
 * maps each row to a record type. Every method builds a column list from the label classes, joins
 * it into a SELECT over a whole table, then reads each column by name and casts it to double.
 * Per-layer columns come from DatabaseLabelResolver, so layer indices are one-based. Optional
 * pore-water-pressure columns are added only when the caller says they were generated, and zero is
 * stored otherwise. The class has no fields, and the connection is never closed here.
 */
using System.Data.SQLite;

namespace DeepSoilProject.Results;

/// <summary>
/// Reads result tables from a DeepSoil SQLite database.
/// </summary>
public class DatabaseResultReader
{
    /// <summary>
    /// Reads time-history data for one layer.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="layerIndex">The one-based layer index.</param>
    /// <param name="isPWPGenerated">True when pore-water-pressure data should be read.</param>
    /// <returns>Time-history records for the requested layer.</returns>
    public List<TimeHistoryData> ReadTimeHistoryData(SQLiteConnection connection, int layerIndex, bool isPWPGenerated)
    {
        var result = new List<TimeHistoryData>();

        // Checked before any SQL is built, so an invalid index fails with
        // ArgumentOutOfRangeException instead of a database error.
        if (layerIndex <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(layerIndex), "layerIndex must be greater than zero");
        }

        try
        {
            // TIME is shared by all layers and carries no prefix.
            var timeColumn = TimeHistoryTableLabel.Time.FileString;
            // For layerIndex 2 these labels resolve to LAYER2_ACCEL, LAYER2_VEL, LAYER2_DISP and
            // so on, through LAYER2_PWP.
            var accelLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Acceleration.FileString);
            var velLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Velocity.FileString);
            var dispLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Displacement.FileString);
            var ariasLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Arias.FileString);
            var strainLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Strain.FileString);
            var stressLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.Stress.FileString);
            // Built in every case, but it enters the query only when isPWPGenerated is true.
            var pwpLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, TimeHistoryTableLabel.PoreWaterPressure.FileString);

            var tableName = TimeHistoryTableLabel.TableFileString;

            var columns = new List<string>
            {
                timeColumn,
                accelLabel,
                velLabel,
                dispLabel,
                ariasLabel,
                strainLabel,
                stressLabel
            };

            // The same flag later decides whether the row mapping reads this column, so a column
            // that was never selected is never read.
            if (isPWPGenerated)
            {
                columns.Add(pwpLabel);
            }

            using var command = connection.CreateCommand();
            // Identifiers are interpolated rather than parameterized; here they are built only
            // from label constants and an int layer index. There is no WHERE or ORDER BY, so every
            // row is returned, in the order SQLite yields them.
            command.CommandText = $"SELECT {FormatColumnsClause(columns)} FROM {tableName}";

            // The command and the reader are disposed when the try block exits, but the connection
            // stays open for the caller.
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each direct (double) unboxing requires the cell to come back as a boxed double;
                // a DBNull or a boxed integer throws InvalidCastException. PWP falls back to 0
                // when it was not selected, and EffectiveVerticalStress keeps its default of 0.
                result.Add(new TimeHistoryData(
                    (double)reader[timeColumn],
                    (double)reader[accelLabel],
                    (double)reader[velLabel],
                    (double)reader[dispLabel],
                    (double)reader[ariasLabel],
                    (double)reader[strainLabel],
                    (double)reader[stressLabel],
                    isPWPGenerated ? (double)reader[pwpLabel] : 0
                ));
            }
        }
        catch (Exception)
        {
            // Rethrows with the original stack trace, so callers see the SQLiteException or
            // InvalidCastException exactly as it was raised.
            throw;
        }

        return result;
    }

    /// <summary>
    /// Reads response spectra data for one layer.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="layerIndex">The one-based layer index.</param>
    /// <returns>Response spectra records with frequency computed as one over period.</returns>
    public List<ResponseSpectraData> ReadResponseSpectraData(SQLiteConnection connection, int layerIndex)
    {
        var result = new List<ResponseSpectraData>();

        if (layerIndex <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(layerIndex), "layerIndex must be greater than zero");
        }

        try
        {
            // PERIOD is unprefixed; only RS is per layer, as in LAYER1_RS.
            var periodLabel = ResponseSpectraTableLabel.Period.FileString;
            var rsLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, ResponseSpectraTableLabel.RS.FileString);

            var tableName = ResponseSpectraTableLabel.TableFileString;

            var columns = new List<string>
            {
                periodLabel,
                rsLabel
            };

            using var command = connection.CreateCommand();
            command.CommandText = $"SELECT {FormatColumnsClause(columns)} FROM {tableName}";

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var period = (double)reader[periodLabel];
                // Frequency is derived from the period, so a period of 0.5 gives 2.0. A period of
                // 0 yields PositiveInfinity under double division rather than throwing.
                var inversePeriod = 1 / period;
                var rs = (double)reader[rsLabel];

                result.Add(new ResponseSpectraData(
                    period,
                    inversePeriod,
                    rs
                ));
            }
        }
        catch (Exception)
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// Reads Fourier amplitude spectra data for one layer.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="layerIndex">The one-based layer index.</param>
    /// <returns>Fourier amplitude spectra records.</returns>
    public List<FourierAmplitudeSpectraData> ReadFourierAmplitudeSpectraData(SQLiteConnection connection, int layerIndex)
    {
        var result = new List<FourierAmplitudeSpectraData>();

        if (layerIndex <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(layerIndex), "layerIndex must be greater than zero");
        }

        try
        {
            // FREQUENCY is unprefixed, while FAS and FAS_RATIO are read for the given layer, for
            // example LAYER3_FAS and LAYER3_FAS_RATIO.
            var frequencyLabel = FourierAmplitudeSpectraTableLabel.Frequency.FileString;
            var fasLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, FourierAmplitudeSpectraTableLabel.FAS.FileString);
            var fasRatioLabel = DatabaseLabelResolver.GetLayerDataLabel(layerIndex, FourierAmplitudeSpectraTableLabel.FASRatio.FileString);

            var tableName = FourierAmplitudeSpectraTableLabel.TableFileString;

            var columns = new List<string>
            {
                frequencyLabel,
                fasLabel,
                fasRatioLabel
            };

            using var command = connection.CreateCommand();
            command.CommandText = $"SELECT {FormatColumnsClause(columns)} FROM {tableName}";

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(new FourierAmplitudeSpectraData(
                    (double)reader[frequencyLabel],
                    (double)reader[fasLabel],
                    (double)reader[fasRatioLabel]
                ));
            }
        }
        catch (Exception)
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// Reads layer profile data.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="isPWPGenerated">True when pore-water-pressure-ratio data should be read.</param>
    /// <returns>Layer profile data records.</returns>
    public List<ProfileData> ReadProfileData(SQLiteConnection connection, bool isPWPGenerated)
    {
        var result = new List<ProfileData>();

        // Takes no layer index and returns one record per PROFILES row, with no filtering.
        try
        {
            var tableName = ProfileTableLabel.TableFileString;
            var depthLayerTopLabel = ProfileTableLabel.DepthLayerTop.FileString;
            var pgaTotalLabel = ProfileTableLabel.PGATotal.FileString;
            var minDispRelativeLabel = ProfileTableLabel.MinDispRelative.FileString;
            var maxDispRelativeLabel = ProfileTableLabel.MaxDispRelative.FileString;
            var depthLayerMidLabel = ProfileTableLabel.DepthLayerMid.FileString;
            var initialEffectiveStressLabel = ProfileTableLabel.InitialEffectiveStress.FileString;
            var maxStrainLabel = ProfileTableLabel.MaxStrain.FileString;
            var maxStressRatioLabel = ProfileTableLabel.MaxStressRatio.FileString;
            var maxPWPRatioLabel = ProfileTableLabel.MaxPWPRatio.FileString;

            var columns = new List<string>
            {
                depthLayerTopLabel,
                pgaTotalLabel,
                minDispRelativeLabel,
                maxDispRelativeLabel,
                depthLayerMidLabel,
                initialEffectiveStressLabel,
                maxStrainLabel,
                maxStressRatioLabel
            };

            // Appended last, so toggling it never shifts the other selected columns.
            if (isPWPGenerated)
            {
                columns.Add(maxPWPRatioLabel);
            }


            using var command = connection.CreateCommand();
            command.CommandText = $"SELECT {FormatColumnsClause(columns)} FROM {tableName}";

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var relativeMinDisp = (double)reader[minDispRelativeLabel];
                var relativeMaxDisp = (double)reader[maxDispRelativeLabel];
                // Takes the larger magnitude of the two extremes and drops the sign; a min of
                // -0.03 and a max of 0.02 give 0.03.
                var maxAbsDisp = Math.Max(Math.Abs(relativeMaxDisp), Math.Abs(relativeMinDisp));
                // Read only under the same flag that added the column to the SELECT; otherwise the
                // value is 0.
                var maxPWPRatio = isPWPGenerated ? (double)reader[maxPWPRatioLabel] : 0;

                // Argument order follows the ProfileData constructor, not the column list: the
                // derived maxAbsDisp goes ninth, just before maxPWPRatio.
                result.Add(new ProfileData(
                    (double)reader[depthLayerTopLabel],
                    (double)reader[pgaTotalLabel],
                    relativeMinDisp,
                    relativeMaxDisp,
                    (double)reader[depthLayerMidLabel],
                    (double)reader[initialEffectiveStressLabel],
                    (double)reader[maxStrainLabel],
                    (double)reader[maxStressRatioLabel],
                    maxAbsDisp,
                    maxPWPRatio
                ));
            }
        }
        catch (Exception)
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// Reads one maximum stress-ratio value per profile row.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <returns>The maximum stress ratio for each layer profile row.</returns>
    public List<double> ReadStressData(SQLiteConnection connection)
    {
        var result = new List<double>();

        try
        {
            var tableName = ProfileTableLabel.TableFileString;
            var maxStressRatioLabel = ProfileTableLabel.MaxStressRatio.FileString;

            using var command = connection.CreateCommand();
            // Selects the single MAX_STRESS_RATIO column, which is the same value ReadProfileData
            // stores as MaxStressRatio.
            command.CommandText = $"SELECT {maxStressRatioLabel} FROM {tableName}";

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add((double)reader[maxStressRatioLabel]);
            }
        }
        catch (Exception)
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// Reads real-time displacement traces for layers 1 through <paramref name="layerCount"/>.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="layerCount">The number of layer displacement columns to read.</param>
    /// <returns>Real-time displacement records.</returns>
    public List<RealTimeDisplacementData> ReadRealTimeDisplacementData(SQLiteConnection connection, int layerCount)
        => ReadRealTimeDisplacementData(connection, 1, layerCount);

    /// <summary>
    /// Reads real-time displacement traces for a contiguous range of result layers.
    /// </summary>
    /// <param name="connection">An open SQLite connection to the result database.</param>
    /// <param name="firstLayerIndex">The first one-based result layer index to include.</param>
    /// <param name="lastLayerIndex">The last one-based result layer index to include.</param>
    /// <returns>Real-time displacement records.</returns>
    public List<RealTimeDisplacementData> ReadRealTimeDisplacementData(SQLiteConnection connection, int firstLayerIndex, int lastLayerIndex)
    {
        // Both bounds are inclusive, so first 2 and last 4 read three layers, and a single layer
        // needs first equal to last.
        if (firstLayerIndex <= 0 || lastLayerIndex < firstLayerIndex)
        {
            throw new ArgumentOutOfRangeException(nameof(firstLayerIndex), "Layer range must have firstLayerIndex >= 1 and lastLayerIndex >= firstLayerIndex.");
        }

        var result = new List<RealTimeDisplacementData>();

        try
        {
            var tableName = RealTimeDisplacementTableLabel.TableFileString;
            var timeLabel = RealTimeDisplacementTableLabel.Time.FileString;

            // TIME stays at index 0, so for i of 1 or more, columns[i] is the column of layer
            // firstLayerIndex + i - 1.
            var columns = new List<string> { timeLabel };
            for (int i = firstLayerIndex; i <= lastLayerIndex; i++)
            {
                columns.Add(DatabaseLabelResolver.GetLayerDataLabel(i, RealTimeDisplacementTableLabel.DispRelative.FileString));
            }

            using var command = connection.CreateCommand();
            command.CommandText = $"SELECT {FormatColumnsClause(columns)} FROM {tableName}";

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Values are read by the same labels that were placed in the SELECT, so
                // Displacements[k] belongs to layer firstLayerIndex + k; a range of 3..5 gives
                // entries for LAYER3, LAYER4 and LAYER5.
                var time = (double)reader[columns[0]];
                // A new list is created for each row, so no two records share a displacement list.
                var displacements = new List<double>();
                for (int i = 1; i < columns.Count; i++)
                {
                    displacements.Add((double)reader[columns[i]]);
                }

                result.Add(new RealTimeDisplacementData(
                    time,
                    displacements
                ));
            }
        }
        catch (Exception)
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// Joins the labels with a comma and a space, as in TIME, LAYER1_RS; every caller passes at
    /// least one label.
    /// </summary>
    private static string FormatColumnsClause(IEnumerable<string> columnLabels) => string.Join(", ", columnLabels);
}

/*
 * Loads one motion's finite-element results from SQLite: an index database and the shard databases
 * in the same directory. LoadResults checks the path and picks the motion component (X, Y or Z)
 * from the input configuration. For each layer it reads time histories, response spectra and
 * Fourier spectra from that layer's shard and passes each list to the results provider. Unless
 * motion-level loading is off, it then reads profile peaks and peak stress ratios from the index
 * database's PROFILES table, and can also build displacement animation frames. The shard accessor
 * owns every connection and is disposed when LoadResults returns.
 */
using DeepSoilFile;
using DeepSoilProject.FEM;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace DeepSoilProject
{
    public class FEMResultReader
    {
        /// <summary>
        /// Of the shown methods, only ReadRealTimeDisplacementData uses this reader; every other
        /// query is run directly on a connection.
        /// </summary>
        private readonly DatabaseResultReader _databaseResultReader;
        public FEMResultReader() : this(new DatabaseResultReader()) { }
        public FEMResultReader(DatabaseResultReader databaseResultReader)
        {
            // A null reader is rejected here, so later calls can use the field without checking
            // it.
            _databaseResultReader = databaseResultReader ?? throw new ArgumentNullException(nameof(databaseResultReader));
        }
        /// <summary>
        /// Results are set in a fixed order: per-layer data, then profile and stress data, then
        /// animation frames. An exception in a later layer leaves the data of earlier layers
        /// already stored in the results provider.
        /// </summary>
        public void LoadResults(
            string femIndexDbPath,
            Results.IndividualProfileResultsProvider results,
            IMotionProvider motionProvider,
            IProfile profile,
            IMotion motion,
            IList<ISelectableLayer> layers,
            bool generateExcessPWP,
            eInputMotionConfiguration inputMotionConfiguration = eInputMotionConfiguration.UniDirectional,
            bool enableDisplacementAnimation = false,
            bool loadMotionLevelData = true)
        {
            if (string.IsNullOrWhiteSpace(femIndexDbPath))
            {
                throw new ArgumentException("FEM index database path is required.", nameof(femIndexDbPath));
            }

            if (!File.Exists(femIndexDbPath))
            {
                throw new FileNotFoundException("FEM results index database not found.", femIndexDbPath);
            }

            // Shard databases are looked up in the folder that holds the index file. A null
            // directory, as for a root path, is rejected.
            string? shardDirectory = Path.GetDirectoryName(femIndexDbPath);
            if (shardDirectory == null)
            {
                throw new InvalidOperationException("Could not determine FEM output directory from index path.");
            }

            FemMotionComponent component = ResolveMotionComponent(motionProvider, motion, inputMotionConfiguration);
            // Excess pore pressure is read only for the X component. For Y or Z the PWP columns
            // are not selected and every PWP value is 0.
            generateExcessPWP = generateExcessPWP && component == FemMotionComponent.X;
            // The using declaration disposes the accessor and its connections at method exit,
            // including the early return when motion-level data is not loaded.
            using var accessor = new FemShardDatabaseAccessor(shardDirectory);

            foreach (ISelectableLayer layer in layers)
            {
                int layerIndex = layer.Layer.Index1Based;
                // Layers with an index of 0 or less are skipped without error, so the index guards
                // in the spectra readers never fire from this loop.
                if (layerIndex <= 0)
                {
                    continue;
                }

                // The 1-based layer index both selects the shard and forms the per-layer column
                // names used by the three readers.
                SQLiteConnection layerConnection = accessor.GetShardConnection(layerIndex);

                List<TimeHistoryData> timeHistoryData = ReadTimeHistoryData(layerConnection, layerIndex, component, generateExcessPWP);
                results.SetData(motion, layer, timeHistoryData);

                List<ResponseSpectraData> responseSpectraData = ReadResponseSpectraData(layerConnection, layerIndex, component);
                results.SetData(motion, layer, responseSpectraData);

                List<FourierAmplitudeSpectraData> fourierAmplitudeSpectraData = ReadFourierAmplitudeSpectraData(layerConnection, layerIndex, component);
                results.SetData(motion, layer, fourierAmplitudeSpectraData);
            }

            if (!loadMotionLevelData)
            {
                return;
            }

            // IndexConnection is used with the null-forgiving operator, so the accessor is
            // expected to have opened the index database.
            List<ProfileData> profileData = ReadProfileData(accessor.IndexConnection!, component, generateExcessPWP);
            results.SetData(motion, profileData);

            // ReadStressData throws if PROFILES does not hold exactly one row per soil layer,
            // which keeps the stress list aligned with profile.soilLayers.
            List<double> stressData = ReadStressData(accessor.IndexConnection!, profile.soilLayers.Count, component);
            IList<(double mobilizedStress, double depthBottomOfLayer, double thickness, double effectiveStressV)> mobilizedStressProfile =
                SoilLayerHelpers.CreateStepMobilizedStressProfile(profile.soilLayers, stressData);
            results.SetMobilizedStressData(motion, mobilizedStressProfile);

            if (enableDisplacementAnimation)
            {
                int totalLayerCount = profile.soilLayers.Count;
                List<RealTimeDisplacementData> realtimeDisplacementData = ReadRealTimeDisplacementData(accessor, totalLayerCount);

                // An empty frame list is not passed to SetData.
                if (realtimeDisplacementData.Count > 0)
                {
                    results.SetData(motion, realtimeDisplacementData);
                }
            }
        }

        /// <summary>
        /// Uses a single shard when one covers the whole column. Otherwise it merges the shards
        /// into one frame per time step: each shard fills slots firstLayer-1 onward, and slots no
        /// shard covers stay 0. Example: with 5 layers and shards for layers 1-3 and 4-6, the
        /// second shard is read only for 4-5. Its row [d4, d5] at time 0.01 goes to slots 3 and 4
        /// of the same array the first shard filled at time 0.01.
        /// </summary>
        private List<RealTimeDisplacementData> ReadRealTimeDisplacementData(FemShardDatabaseAccessor accessor, int totalLayerCount)
        {
            SQLiteConnection? fullColumnShard = accessor.TryGetFullColumnShardConnection(totalLayerCount);
            if (fullColumnShard != null)
            {
                return _databaseResultReader.ReadRealTimeDisplacementData(fullColumnShard, totalLayerCount);
            }

            // Keying by time sorts the frames by ascending time and lets rows from different
            // shards with exactly equal time values share one array.
            var byStep = new SortedDictionary<double, double[]>();
            foreach ((int firstLayer, int lastLayer, SQLiteConnection connection) in accessor.EnumerateShardsInLayerOrder())
            {
                // Shards that start beyond the profile are not read. Because of the break, every
                // shard enumerated after the first such shard is also skipped, so this relies on
                // shards coming in ascending layer order.
                if (firstLayer > totalLayerCount)
                {
                    break;
                }

                // Clips the shard's range to the profile so the slot index never passes
                // totalLayerCount - 1.
                int lastToRead = Math.Min(lastLayer, totalLayerCount);
                foreach (RealTimeDisplacementData row in _databaseResultReader.ReadRealTimeDisplacementData(connection, firstLayer, lastToRead))
                {
                    if (!byStep.TryGetValue(row.Time, out double[]? values))
                    {
                        values = new double[totalLayerCount];
                        byStep[row.Time] = values;
                    }

                    for (int index = 0; index < row.Displacements.Count; index++)
                    {
                        values[firstLayer - 1 + index] = row.Displacements[index];
                    }
                }
            }

            // Each array becomes a list, giving one frame per distinct time.
            return new List<RealTimeDisplacementData>(byStep.Select(kv => new RealTimeDisplacementData(kv.Key, kv.Value.ToList())));
        }

        /// <summary>
        /// Unidirectional input is always X. Tridirectional input maps the triplet's h2 file name
        /// to Y and its v file name to Z. Any other configuration uses the horizontal pair, where
        /// the h2 file name maps to Y. A missing triplet or pair, or a file name that matches
        /// neither, falls back to X. Only file names are compared.
        /// </summary>
        private static FemMotionComponent ResolveMotionComponent(
            IMotionProvider motionProvider,
            IMotion motion,
            eInputMotionConfiguration inputMotionConfiguration)
        {
            if (inputMotionConfiguration == eInputMotionConfiguration.UniDirectional)
            {
                return FemMotionComponent.X;
            }

            if (inputMotionConfiguration == eInputMotionConfiguration.TriDirectional)
            {
                ViewModels.MotionTripletVM? triplet = motionProvider.GetMotionTriplet(motion);
                if (triplet == null)
                {
                    return FemMotionComponent.X;
                }

                if (motion.FileName == triplet.triplet.h2.FileName)
                {
                    return FemMotionComponent.Y;
                }
                if (motion.FileName == triplet.triplet.v.FileName)
                {
                    return FemMotionComponent.Z;
                }
                return FemMotionComponent.X;
            }

            ViewModels.HorizontalMotionPairVM? pair = motionProvider.GetMotionPair(motion);
            if (pair == null)
            {
                return FemMotionComponent.X;
            }

            return motion.FileName == pair.pair.h2.FileName ? FemMotionComponent.Y : FemMotionComponent.X;
        }

        private static List<TimeHistoryData> ReadTimeHistoryData(SQLiteConnection connection, int layerIndex, FemMotionComponent component, bool isPwpGenerated)
        {
            // Component-specific column names come from the label helpers. The PWP and
            // EFF_STRESS_V columns use the same labels for every component.
            FemTimeHistoryColumns columns = FemDatabaseLabels.GetTimeHistoryColumns(component);
            string timeColumn = "TIME";
            string accelCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Accel);
            string velCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Velocity);
            string dispCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Displacement);
            string ariasCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Arias);
            string strainCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Strain);
            string stressCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Stress);
            string pwpCol = FemDatabaseLabels.GetLayerColumn(layerIndex, "PWP");
            string effectiveStressVCol = FemDatabaseLabels.GetLayerColumn(layerIndex, "EFF_STRESS_V");

            // This is a constant true, so the effective vertical stress column is always selected
            // and its 0.0 fallback below is never taken.
            const bool hasEffectiveStressV = true;

            var columnsToSelect = new List<string>
            {
                timeColumn,
                accelCol,
                velCol,
                dispCol,
                ariasCol,
                strainCol,
                stressCol
            };

            if (hasEffectiveStressV)
                columnsToSelect.Add(effectiveStressVCol);

            if (isPwpGenerated)
                columnsToSelect.Add(pwpCol);

            // Selects only this layer's columns from the TIME_HISTORIES table. With no ORDER BY,
            // rows come back in the order SQLite returns them.
            string query = "SELECT " + string.Join(", ", columnsToSelect) + " FROM TIME_HISTORIES";

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = query;
                var results = new List<TimeHistoryData>();

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each cell is unboxed straight to double, so a NULL cell throws an
                        // InvalidCastException.
                        results.Add(new TimeHistoryData(
                            (double)reader[timeColumn],
                            (double)reader[accelCol],
                            (double)reader[velCol],
                            (double)reader[dispCol],
                            (double)reader[ariasCol],
                            (double)reader[strainCol],
                            (double)reader[stressCol],
                            isPwpGenerated ? (double)reader[pwpCol] : 0.0,
                            hasEffectiveStressV ? (double)reader[effectiveStressVCol] : 0.0));
                    }

                    return results;
                }
            }
        }

        private static List<ResponseSpectraData> ReadResponseSpectraData(SQLiteConnection connection, int layerIndex, FemMotionComponent component)
        {
            if (layerIndex <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(layerIndex), "layerIndex must be greater than zero.");
            }

            FemSpectraColumns columns = FemDatabaseLabels.GetSpectraColumns(component);
            string periodCol = "PERIOD";
            string spectralAccelCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Rs);
            string query =
                $"SELECT {periodCol}, {spectralAccelCol} FROM {"RESPONSE_SPECTRA"}";

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = query;
                var results = new List<ResponseSpectraData>();

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        double period = (double)reader[periodCol];
                        // Frequency is the reciprocal of the period: a period of 0.02 s gives 50
                        // Hz. A period of 0 gives positive infinity instead of an exception.
                        double frequency = 1d / period;
                        double spectralAccel = (double)reader[spectralAccelCol];

                        results.Add(new ResponseSpectraData(period, frequency, spectralAccel));
                    }

                    return results;
                }
            }
        }

        private static List<FourierAmplitudeSpectraData> ReadFourierAmplitudeSpectraData(SQLiteConnection connection, int layerIndex, FemMotionComponent component)
        {
            if (layerIndex <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(layerIndex), "layerIndex must be greater than zero.");
            }

            FemSpectraColumns columns = FemDatabaseLabels.GetSpectraColumns(component);
            string frequencyCol = "FREQUENCY";
            string fasCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.Fas);
            string fasRatiostringCol = FemDatabaseLabels.GetLayerColumn(layerIndex, columns.FasRatio);
            string query =
                $"SELECT {frequencyCol}, {fasCol}, {fasRatiostringCol}\r\nFROM {"FOURIER_AMPLITUDE_SPECTRA"}";

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = query;
                var results = new List<FourierAmplitudeSpectraData>();

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        results.Add(new FourierAmplitudeSpectraData(
                            (double)reader[frequencyCol],
                            (double)reader[fasCol],
                            (double)reader[fasRatiostringCol]));
                    }

                    return results;
                }
            }
        }

        /// <summary>
        /// Reads one row per layer from PROFILES, ordered by LAYER_NUMBER. PGA and relative
        /// displacement columns are read only if the schema has them; otherwise they are 0. PGD is
        /// the larger absolute relative displacement: a minimum of -0.12 and a maximum of 0.08 give
        /// 0.12.
        /// </summary>
        private static List<ProfileData> ReadProfileData(
            SQLiteConnection indexConnection,
            FemMotionComponent component,
            bool isPwpGenerated)
        {
            FemProfilePeakColumns columns = FemDatabaseLabels.GetProfilePeakColumns(component);
            // The schema is probed once per call, before the query is built, so the SELECT list
            // names only columns that exist.
            FemProfilePgaPgdColumns? pgaPgd = ResolveProfilePgaPgdColumns(indexConnection, component);

            var selectColumns = new List<string>
            {
                "DEPTH_LAYER_TOP"
            };

            if (pgaPgd.HasValue)
            {
                selectColumns.Add(pgaPgd.Value.PgaTotal);
                selectColumns.Add(pgaPgd.Value.MinDispRelative);
                selectColumns.Add(pgaPgd.Value.MaxDispRelative);
            }

            selectColumns.AddRange(new[]
            {
                "DEPTH_LAYER_MID",
                "INITIAL_EFFECTIVE_STRESS",
                columns.MaxStrain,
                columns.MaxStressRatio
            });

            // Matches the X-only rule in LoadResults. MAX_PWP_RATIO is read only when PWP was
            // requested and the component is X.
            if (isPwpGenerated)
                selectColumns.Add("MAX_PWP_RATIO");

            string query =
                $"SELECT {string.Join(", ", selectColumns)} FROM {"PROFILES"} ORDER BY {"LAYER_NUMBER"}";

            using (var cmd = indexConnection.CreateCommand())
            {
                cmd.CommandText = query;
                var results = new List<ProfileData>();

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        double pgaTotal = pgaPgd.HasValue ? (double)reader[pgaPgd.Value.PgaTotal] : 0d;
                        double minDispRelative = pgaPgd.HasValue ? (double)reader[pgaPgd.Value.MinDispRelative] : 0d;
                        double maxDispRelative = pgaPgd.HasValue ? (double)reader[pgaPgd.Value.MaxDispRelative] : 0d;
                        double pgdRelative = pgaPgd.HasValue
                            ? Math.Max(Math.Abs(minDispRelative), Math.Abs(maxDispRelative))
                            : 0d;

                        double pwpRatio = isPwpGenerated
                            ? (double)reader["MAX_PWP_RATIO"]
                            : 0.0;

                        results.Add(new ProfileData(
                            (double)reader["DEPTH_LAYER_TOP"],
                            pgaTotal,
                            minDispRelative,
                            maxDispRelative,
                            (double)reader["DEPTH_LAYER_MID"],
                            (double)reader["INITIAL_EFFECTIVE_STRESS"],
                            (double)reader[columns.MaxStrain],
                            (double)reader[columns.MaxStressRatio],
                            pgdRelative,
                            pwpRatio));
                    }

                    return results;
                }
            }
        }

        private static FemProfilePgaPgdColumns? ResolveProfilePgaPgdColumns(
            SQLiteConnection indexConnection,
            FemMotionComponent component)
        {
            var columnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = indexConnection.CreateCommand())
            {
                cmd.CommandText = $"PRAGMA table_info(PROFILES);";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columnNames.Add((string)reader["name"]);
                    }
                }
            }

            if (component == FemMotionComponent.X)
            {
                if (HasPgaPgdColumns(columnNames, "PGA_TOTAL_X", "MIN_DISP_RELATIVE_X", "MAX_DISP_RELATIVE_X"))
                {
                    return new FemProfilePgaPgdColumns("PGA_TOTAL_X", "MIN_DISP_RELATIVE_X", "MAX_DISP_RELATIVE_X");
                }
                if (HasPgaPgdColumns(columnNames, "PGA_TOTAL", "MIN_DISP_RELATIVE", "MAX_DISP_RELATIVE"))
                {
                    return new FemProfilePgaPgdColumns("PGA_TOTAL", "MIN_DISP_RELATIVE", "MAX_DISP_RELATIVE");
                }

                return null;
            }

            if (component == FemMotionComponent.Y)
            {
                return HasPgaPgdColumns(columnNames, "PGA_TOTAL_Y", "MIN_DISP_RELATIVE_Y", "MAX_DISP_RELATIVE_Y")
                    ? new FemProfilePgaPgdColumns("PGA_TOTAL_Y", "MIN_DISP_RELATIVE_Y", "MAX_DISP_RELATIVE_Y")
                    : null;
            }

            return HasPgaPgdColumns(columnNames, "PGA_TOTAL_Z", "MIN_DISP_RELATIVE_Z", "MAX_DISP_RELATIVE_Z")
                ? new FemProfilePgaPgdColumns("PGA_TOTAL_Z", "MIN_DISP_RELATIVE_Z", "MAX_DISP_RELATIVE_Z")
                : null;
        }

        /// <summary>
        /// Requires all three names, so a schema with only some of them counts as having none.
        /// </summary>
        private static bool HasPgaPgdColumns(
            HashSet<string> columnNames,
            string pgaColumn,
            string minDispColumn,
            string maxDispColumn)
        {
            return columnNames.Contains(pgaColumn)
                && columnNames.Contains(minDispColumn)
                && columnNames.Contains(maxDispColumn);
        }

        /// <summary>
        /// Reads only the peak stress ratio for the component, one value per layer in LAYER_NUMBER
        /// order, by column ordinal. Example: a 10-layer profile with 9 PROFILES rows throws, so
        /// CreateStepMobilizedStressProfile never gets a list of the wrong length.
        /// </summary>
        private static List<double> ReadStressData(SQLiteConnection indexConnection, int layerCount, FemMotionComponent component)
        {
            if (layerCount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(layerCount), "Layer count must be greater than zero.");
            }

            FemProfilePeakColumns columns = FemDatabaseLabels.GetProfilePeakColumns(component);

            using (var cmd = indexConnection.CreateCommand())
            {
                cmd.CommandText =
                    $"SELECT {columns.MaxStressRatio}\r\nFROM {"PROFILES"}\r\nORDER BY {"LAYER_NUMBER"};";

                // The expected layer count is used as the initial capacity. The count is checked
                // only after every row has been read.
                var results = new List<double>(layerCount);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        results.Add((double)reader[0]);
                    }

                    if (results.Count != layerCount)
                    {
                        throw new InvalidOperationException($"FEM PROFILES row count ({results.Count}) does not match profile layer count ({layerCount}).");
                    }

                    return results;
                }
            }
        }
    }
}

/*
 * Adapts the project's damping settings into the two viscous damping forms ComputeFileWriter
 * accepts. The Rayleigh form maps its type and gathers the chosen mode or frequency values.
 */
using System;
using System.Collections.Generic;

namespace DeepSoilProject {
    public class FrequencyIndependentDamping : ComputeFileWriter.IFrequencyIndependentDamping {
        private readonly DeepSoilFile.Damping ds;

        public FrequencyIndependentDamping(DeepSoilFile.Damping ds) {
            this.ds = ds;
        }
    }

    public class RayleighDamping : ComputeFileWriter.IRayleighDamping {
        private readonly DeepSoilFile.Damping ds;

        public RayleighDamping(DeepSoilFile.Damping ds) {
            this.ds = ds;
        }

        public ComputeFileWriter.RayleighDampingType type {
            get {
                // Modes and Frequencies map by name; any other value throws ArgumentException.
                return ds.rayleighDampingType switch {
                    DeepSoilFile.Damping.eRayleighDampingType.Modes => ComputeFileWriter.RayleighDampingType.Modes,
                    DeepSoilFile.Damping.eRayleighDampingType.Frequencies => ComputeFileWriter.RayleighDampingType.Frequencies,
                    _ => throw new ArgumentException($"Unsupported Rayleigh damping type: {ds.rayleighDampingType}")
                };
            }
        }

        /// <summary>
        /// The list length follows modeFrequencyOption: One gives [modeFreq1], Two adds modeFreq2,
        /// and Four gives all four in order, while any other option throws. The option is read
        /// independently of type.
        /// </summary>
        public IList<double> values {
            get {
                return ds.modeFrequencyOption switch {
                    DeepSoilFile.Damping.eModeFrequencyOption.One => new List<double>() { ds.modeFreq1 },
                    DeepSoilFile.Damping.eModeFrequencyOption.Two => new List<double>() { ds.modeFreq1, ds.modeFreq2 },
                    DeepSoilFile.Damping.eModeFrequencyOption.Four => new List<double>() { ds.modeFreq1, ds.modeFreq2, ds.modeFreq3, ds.modeFreq4 },
                    _ => throw new ArgumentException("Unsupported Rayleigh mode/frequency option")
                };
            }
        }
    }
}

using System;
using System.Collections.Generic;
using DeepSoilFile;

namespace DeepSoilProject
{
    /// <summary>
    /// Ensures a loaded <see cref="Model"/> contains the field contract expected at runtime.
    /// </summary>
    public static class ModelMigrator
    {
        /// <summary>
        /// Fills missing FEM-related fields from persisted user defaults without overwriting
        /// values that are already present on the loaded document.
        /// </summary>
        public static void Migrate(Model model, DeepSoilDefaultsProvider defaultsProvider)
        {
            // Missing fields are recognised by a value of 0. A value that was really saved as 0
            // therefore counts as unset.
            ArgumentNullException.ThrowIfNull(model);
            ArgumentNullException.ThrowIfNull(defaultsProvider);

            ApplyProjectSettingsDefaults(model.projectSettings, defaultsProvider);

            // A null profile list or a null layer list is treated as empty, so old documents
            // without these collections migrate without error.
            foreach (Profile profile in model.profileList ?? new List<Profile>())
            {
                foreach (SoilLayer layer in profile.soilLayers ?? new List<SoilLayer>())
                {
                    ApplySoilLayerFemDefaults(layer, defaultsProvider);
                }
            }
        }

        private static void ApplyProjectSettingsDefaults(ProjectSettings settings, DeepSoilDefaultsProvider defaultsProvider)
        {
            if (settings == null)
            {
                return;
            }

            ProjectSettings defaults = defaultsProvider.GetDefaultProjectSettings();

            // Fill FEM project-wide parameters from defaults when missing.
            if (settings.femCflFactor == 0)
            {
                // A CFL factor of 0 cannot be a real setting, so 0 is read as missing and replaced
                // with the default.
                settings.femCflFactor = defaults.femCflFactor;
            }
        }

        private static void ApplySoilLayerFemDefaults(SoilLayer layer, DeepSoilDefaultsProvider defaultsProvider)
        {
            // This is all-or-nothing. If even one FEM field is non-zero, the layer keeps every one
            // of its values.
            if (!NeedsFemFieldDefaults(layer))
            {
                return;
            }

            SoilLayer defaults = defaultsProvider.GetDefaultSoilLayer();
            layer.A0_VolumetricResponse = defaults.A0_VolumetricResponse;
            layer.Eta_dsr = defaults.Eta_dsr;
            layer.K0_FEM = defaults.K0_FEM;
            layer.PoissonRatio = defaults.PoissonRatio;
            layer.Permeability_FEM = defaults.Permeability_FEM;
            layer.Porosity_FEM = defaults.Porosity_FEM;
            layer.a0_FEM = defaults.a0_FEM;
            layer.b_exp = defaults.b_exp;
        }

        /// <summary>
        /// Only apply defaults when the entire FEM block is unset, so a partially saved
        /// configuration is never overwritten by a single field check.
        /// </summary>
        private static bool NeedsFemFieldDefaults(SoilLayer layer)
        {
            // All eight FEM fields must be exactly 0. For example, a layer saved with only
            // PoissonRatio = 0.3 keeps that value, and the other seven stay at 0.
            return layer.A0_VolumetricResponse == 0
                && layer.Eta_dsr == 0
                && layer.K0_FEM == 0
                && layer.PoissonRatio == 0
                && layer.Permeability_FEM == 0
                && layer.Porosity_FEM == 0
                && layer.a0_FEM == 0
                && layer.b_exp == 0;
        }
    }
}

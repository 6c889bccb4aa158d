/*
 * Checks how the legacy plain-text profile format and the zipped randomization archive are read
 * into a Model. Dp builds a two-layer profile text from a version number and a top-layer shear
 * wave velocity, and the tests change it with string replacements, so each case differs from one
 * known baseline. A single profile goes through Load, which hands the text from memory to
 * FileIO.LoadSavedProfile. An archive is written to a temporary .dpz file, read by
 * FileIO.LoadSavedRandomization, and deleted before the assertions run.
 */
using System.IO.Compression;
using System.Text;
using DeepSoilFile;
using DeepSoilLegacyFileReader;

namespace RSSeismic.Tests;

public class PlainPartsLegacyFileTests
{
    /// <summary>
    /// This is a raw string literal: interpolation fills FILE_VERSION and layer 1's SHEAR, and the
    /// closing quote's indentation is stripped from every line. The tab-indented lines carry on
    /// layer 1's tags. The blank last line ends the text with a newline, so tags that the archive
    /// tests append start on a fresh line.
    /// </summary>
    static string Dp(int version, double vs1) => $"""
        [FILE_VERSION]:[{version}]
        [ANALYSIS_DOMAIN]:[TIME]
        [ANALYSIS_TYPE]:[NONLINEAR]
        [SHEAR_TYPE]:[VELOCITY]
        [WATER_UNIT_WEIGHT]:[9.81] [DAMPING_WATER]:[FALSE]
        [STEP_CONTROL]:[FLEXIBLE] [MAX_STRAIN_INC]:[0.0001] [INTERPOLATION]:[LINEAR]
        [VISCOUS_DAMPING]:[RAYLEIGH_2] [RAYLEIGH_TYPE]:[FREQUENCIES] [1] [5]
        [DAMPING_UPDATE]:[FALSE]
        [NUM_LAYERS]:[2] [WATER_TABLE]:[2]
        [LAYER]:[1] [THICKNESS]:[5] [WEIGHT]:[18] [SHEAR]:[{vs1}] [DMIN]:[0.02]
        	[MODEL]:[MKZ] [REFERENCE_STRAIN]:[0.0005] [REFERENCE_STRESS]:[80] [BETA]:[1.2] [S]:[0.9] [B]:[0.1] [D]:[0.05]
        	[MRDF]:[UIUC] [P1]:[0.8] [P2]:[0.3] [P3]:[10] [OUTPUT]:[TRUE]
        [LAYER]:[2] [THICKNESS]:[10] [WEIGHT]:[19.5] [SHEAR]:[350] [DMIN]:[0.01] [MODEL]:[LINEAR] [OUTPUT]:[FALSE]
        [HALFSPACE]:[ELASTIC] [UNIT_WEIGHT]:[22] [SHEAR]:[760] [DAMPING]:[0.02]
        [RS_TYPE]:[FREQUENCY] [BELOW]:[FALSE]
        [UNITS]:[METRIC]
        [LAYER_NAMES]:[1] [LAYER]:[1] [Top?sand]

        """;

    /// <summary>
    /// Wraps the text in a UTF-8 memory stream so the parser reads it like a file; the second
    /// argument is passed as null, and the returned bool tells the tests whether the load worked.
    /// </summary>
    static bool Load(Model model, string text) => FileIO.LoadSavedProfile(model, null, new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))));

    [Fact]
    public void DpProfileIsParsedIntoTheModel()
    {
        // A FILE_VERSION of 2 makes the load report failure, so only version 1 texts are parsed
        // below.
        Assert.False(Load(new Model(), Dp(2, 200)));

        var model = new Model();
        Assert.True(Load(model, Dp(1, 200)));

        var s = model.projectSettings;
        Assert.Equal(eSolutionType.TimeDomain, s.solutionType);
        Assert.Equal(eAnalysisMode.Nonlinear, s.analysisMode);
        Assert.Equal(eStepControl.FLEXIBLE, s.stepControl);
        // Fractions in the text are read as percent: MAX_STRAIN_INC 0.0001 becomes 0.01. In the
        // same way, DMIN 0.02 becomes 2.0 and REFERENCE_STRAIN 0.0005 becomes 0.05 further down.
        Assert.Equal(0.01, s.maxStrainIncrement, 9);
        Assert.Equal(eTimeHistoryInterpolationMethod.LINEAR, s.timeHistoryInterpolationMethod);
        var zeroPadded = new Model();
        // The FREQUENCY interpolation tag maps to ZERO_PADDED, not to a value of the same name, so
        // it is checked on a separate load.
        Assert.True(Load(zeroPadded, Dp(1, 200).Replace("[INTERPOLATION]:[LINEAR]", "[INTERPOLATION]:[FREQUENCY]")));
        Assert.Equal(eTimeHistoryInterpolationMethod.ZERO_PADDED, zeroPadded.projectSettings.timeHistoryInterpolationMethod);
        Assert.Equal(eHystereticFormulation.NonMasing, s.hystereticFormulation);
        // Layer 1 has OUTPUT TRUE and layer 2 has FALSE, which gives output for specific layers.
        Assert.Equal(eLayerOutputSetting.SPECIFIC_LAYERS, s.layerOutputSetting);
        Assert.True(s.applyWaterTable);
        Assert.True(s.units.isMetric);
        var d = model.dampingSettings;
        // RAYLEIGH_2 with FREQUENCIES takes the two bracketed numbers after RAYLEIGH_TYPE, 1 and
        // 5, as the two mode frequencies.
        Assert.Equal((Damping.eDampingMatrixType.RayleighDamping, Damping.eModeFrequencyOption.Two, Damping.eRayleighDampingType.Frequencies, 1.0, 5.0),
            (d.dampingMatrixType, d.modeFrequencyOption, d.rayleighDampingType, d.modeFreq1, d.modeFreq2));
        Assert.Equal(Damping.eMatrixUpdateOption.DoNotUpdate, d.matrixUpdateOption);

        var layers = model.profileList[0].soilLayers;
        Assert.Equal(2, layers.Count);
        var top = layers[0];
        // The stored name Top?sand is expected back as Top sand, and MRDF UIUC selects the UIUC
        // reduction factor formulation.
        Assert.Equal(("Top sand", 5.0, 18.0, 200.0, eSoilModel.MKZ, eReductionFactorFormulation.MRDF_UIUC), (top.Name, top.Thickness, top.UnitWeight, top.ShearWaveVelocity, top.soilModel, top.reductionFactorFormulation));
        Assert.Equal(2.0, top.DMin, 9);
        Assert.Equal(0.05, top.ReferenceStrain, 9);
        Assert.Equal((80.0, 0.8, 0.3, 10.0, true), (top.ReferenceStress, top.P1, top.P2, top.P3, top.wantResultOutput));
        var bottom = layers[1];
        // WATER_TABLE 2 puts the water table at the top of the second layer, so that layer has
        // waterTableAtTop set.
        Assert.Equal((10.0, 19.5, 350.0, eSoilModel.Linear, true, false), (bottom.Thickness, bottom.UnitWeight, bottom.ShearWaveVelocity, bottom.soilModel, bottom.waterTableAtTop, bottom.wantResultOutput));
        Assert.Equal(1.0, bottom.DMin, 9);

        var rock = model.profileList[0].bedrockLayer;
        Assert.True(rock.ElasticHalfSpace);
        Assert.Equal((22.0, 760.0), (rock.UnitWeight, rock.ShearWaveVelocity));
        // The half-space DAMPING of 0.02 is turned into percent, as DMIN is.
        Assert.Equal(2.0, rock.DampingRatio, 9);
    }

    [Fact]
    public void GqLayerWithoutTheta4AndTheta5IsRead()
    {
        var model = new Model();
        // Swaps layer 1's MKZ parameters for GQ tags that end at ALPHA; the MRDF line after them
        // must still be read.
        Assert.True(Load(model, Dp(1, 200).Replace(
            "[MODEL]:[MKZ] [REFERENCE_STRAIN]:[0.0005] [REFERENCE_STRESS]:[80] [BETA]:[1.2] [S]:[0.9] [B]:[0.1] [D]:[0.05]",
            "[MODEL]:[GQ] [SHEAR_STRENGTH]:[60] [A]:[-6] [XO]:[-2.5] [B]:[4] [ALPHA]:[0.7]")));

        var top = model.profileList[0].soilLayers[0];
        // The GQ tags map as follows: SHEAR_STRENGTH to ShearStrength, A to Theta1, XO to Theta2,
        // B to Theta3 and ALPHA to A, and the model becomes GQ_H.
        Assert.Equal((eSoilModel.GQ_H, 60.0, -6.0, -2.5, 4.0, 0.7), (top.soilModel, top.ShearStrength, top.Theta1, top.Theta2, top.Theta3, top.A));
        Assert.Equal((eReductionFactorFormulation.MRDF_UIUC, 0.8, 0.3, 10.0, true), (top.reductionFactorFormulation, top.P1, top.P2, top.P3, top.wantResultOutput));
    }

    [Fact]
    public void DpProfileIsReadAlikeUnderACommaDecimalCulture()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so values such as 19.5 come back as
        // asserted only if parsing ignores the current culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        var model = new Model();
        // The finally block restores the culture even if the load throws or the assertion fails,
        // so later tests on this thread keep the original culture.
        try { Assert.True(Load(model, Dp(1, 200))); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

        var top = model.profileList[0].soilLayers[0];
        Assert.Equal((18.0, 0.8, 0.3), (top.UnitWeight, top.P1, top.P2));
        Assert.Equal(2.0, top.DMin, 9);
        Assert.Equal(19.5, model.profileList[0].soilLayers[1].UnitWeight);
    }

    [Fact]
    public void DpzRandomizationArchiveIsRead()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dpz");
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            void Entry(string name, string text)
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open());
                w.Write(text);
            }
            // Profile1 gets an extra SHEAR_WAVE_VELOCITY block for layer 1: a constant 210 with
            // zero coefficients of variation, which becomes the mean profile's velocity.
            Entry("Profile1", Dp(1, 200) + "[SHEAR_WAVE_VELOCITY]:[1] [LAYER]:[1] [VARY_WITH_DEPTH]:[FALSE] [CV_STRENGTH]:[0] [VALUE]:[210] [CV_STRENGTH]:[0]");
            Entry("Profile2", Dp(1, 230));
            // These XML settings fill AutoProfileGenerationSettings; IsWaterTableChecked false
            // wins over the profiles' WATER_TABLE tag.
            Entry("RandomizationSettings", "<root><values><isThicknessRandomized>true</isThicknessRandomized><isVelocityRandomized>true</isVelocityRandomized>" +
                "<isDynamicCurveRandomized>false</isDynamicCurveRandomized><VRandomMethod>USGS_C</VRandomMethod><NumberOfRealizations>2</NumberOfRealizations>" +
                "<sigma>0.3</sigma><min_thickness>1.5</min_thickness><IsWaterTableChecked>false</IsWaterTableChecked></values></root>");
        }

        var model = new Model();
        var settings = new AutoProfileGenerationSettings();
        var ok = FileIO.LoadSavedRandomization(model, settings, path, out var error);
        // The file is deleted before the asserts run, so a failing assertion leaves nothing in the
        // temp folder.
        File.Delete(path);

        Assert.True(ok, error);
        Assert.True(model.projectSettings.automaticProfileGeneration);
        Assert.False(model.projectSettings.applyWaterTable);
        // Each Profile entry becomes one realized profile, in order, and keeps its own top-layer
        // velocity: 200, then 230.
        Assert.Equal(new[] { 200.0, 230.0 }, model.profileList.Select(p => p.soilLayers[0].ShearWaveVelocity));
        Assert.Equal(210.0, model.meanProfile.soilLayers[0].ShearWaveVelocity);
        Assert.Equal(eVaryWithDepthOption.Constant_Value, model.meanProfile.soilLayers[0].shearWaveVelocityVariation);
        // Layer 2 has no entry in the velocity block, so the mean profile keeps the 350 from the
        // profile text.
        Assert.Equal(350.0, model.meanProfile.soilLayers[1].ShearWaveVelocity);
        Assert.Equal((true, true, false, eVelocityRandInputMethod.USGSC, 2, 0.3, 1.5),
            (settings.ThicknessRandomization, settings.VelocityRandomization, settings.DynamicCurveRandomization, settings.VelocityRand_InputMethod,
             settings.numProfiles, settings.VelocityRand_Sigma, settings.ThicknessRand_MinThickness));
    }

    [Fact]
    public void DpzArchiveWithAProfileThatCannotBeParsedReportsTheFailure()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dpz");
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            foreach (var (name, text) in new[] { ("Profile1", Dp(1, 200) + "[SHEAR_WAVE_VELOCITY]:[0] [CV_STRENGTH]:[0]"),
                ("Profile2", Dp(1, 230).Replace("[MODEL]:[MKZ]", "[MODEL]:[UNKNOWN]")) })
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open());
                w.Write(text);
            }

        var model = new Model();
        var ok = FileIO.LoadSavedRandomization(model, new AutoProfileGenerationSettings(), path, out var error);
        File.Delete(path);

        // Loading stops at the failing entry with a fixed message, and the profile read before it
        // stays in the model.
        Assert.Equal((false, "The selected profile could not be loaded."), (ok, error));
        Assert.Equal(new[] { 200.0 }, model.profileList.Select(p => p.soilLayers[0].ShearWaveVelocity));
    }
}

/*
 * Pairs each of three soil models (GQ/H, MKZ, Yee) with a routine that fits that model to a
 * reference curve, and exposes them as static enum-style instances whose GeneratorFunction callers
 * invoke. Each fit routine turns the fitting procedure into a short type code and passes the
 * curve's strain, G/Gmax and damping arrays to an external fitting call. It then writes the fitted
 * scalars into the layer with UpdateLayerParameters and builds curve points with
 * CreateFitCurveData. Both read fixed positions in one flat output list, so they depend on its
 * layout matching the layer's soilModel. The static bounds are shared by every caller and are read
 * only by the GQ/H fit.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using CommonCode;
using LORRAVIA.CommonCode;
using QuasaLia;

namespace DeepSoilProject.ViewModels;

public class FitModelVM(eSoilModel enumValue, string displayName, Func<eFittingProcedureModel, IReferenceCurve, ISoilLayer, Action<int>, Func<bool>, IList<RefCurveData>> func)
    : EnumViewModel<eSoilModel, FitModelVM>(enumValue, displayName)
{
    /// <summary>
    /// Points per fitted curve; the fit output holds three consecutive blocks of this size (indices
    /// 0-12, 13-25, 26-38) before the scalar parameters start at 39.
    /// </summary>
    public const int NUM_POINTS = 13;
    /// <summary>
    /// These bounds are static, so every instance and caller shares them; FitGQHFunction replaces a
    /// zero with NaN, and that NaN stays stored for later fits.
    /// </summary>
    public static double FitModulusMin { get; set; }
    public static double FitModulusMax { get; set; }
    public static double FitStrengthMin { get; set; }
    public static double FitDampMin { get; set; }
    public static double FitDampMax { get; set; }
    public static double FitTheta3 { get; set; }
    public static readonly FitModelVM GQH = new(eSoilModel.GQ_H, "GQ/H", FitGQHFunction);
    public static readonly FitModelVM MKZ = new(eSoilModel.MKZ, "MKZ", FitMKZFunction);
    public static readonly FitModelVM Yee = new(eSoilModel.Yee, "Yee et al.", FitYeeFunction);

    /// <summary>
    /// Instances already have the derived type, so this object is handed back unchanged.
    /// </summary>
    protected override FitModelVM convertToSelf()
    {
        return this;
    }

    /// <summary>
    /// Set from the constructor argument; for the static instances it is one of the three
    /// Fit*Function methods.
    /// </summary>
    public Func<eFittingProcedureModel, IReferenceCurve, ISoilLayer, Action<int>, Func<bool>, IList<RefCurveData>> GeneratorFunction { get; } = func;

    /// <summary>
    /// Turns the flat fit output into NUM_POINTS points; an output shorter than the model's minimum
    /// yields an empty list rather than an index exception.
    /// </summary>
    public static IList<RefCurveData> CreateFitCurveData(IList<double> output, ISoilLayer layer)
    {
        List<RefCurveData> vals = new(NUM_POINTS);
        //Check that the output contains the expected number of elements
        if ((layer.soilModel == eSoilModel.MKZ && output.Count < 49) || (layer.soilModel == eSoilModel.GQ_H && output.Count < 51) || (layer.soilModel == eSoilModel.Yee && output.Count < 46))
        {
            return vals;
        }


        //First 26 items contain the curve points
        for (int i = 0; i < NUM_POINTS; i++)
        {
            // Item4 is derived, not read: output[i] * 0.01 * output[i+13] * ShearModulus, e.g.
            // 0.1, 0.5 and a modulus of 1000 give 0.1*0.01*0.5*1000 = 0.5.
            vals.Add(new RefCurveData()
            {
                Item1 = output[i],
                Item2 = output[i + NUM_POINTS],
                Item3 = output[i + 26],
                Item4 = output[i] * 0.01 * output[i + NUM_POINTS] * layer.ShearModulus,//We do not get stress from the the fit parameter,
            });
        }
        return vals;
    }

    /// <summary>
    /// Copies fitted scalars into the layer: index 39 is always DMin, then each model reads its own
    /// block. It uses the same length guard as CreateFitCurveData, and each minimum is at least one
    /// past the highest index its branch reads.
    /// </summary>
    public static void UpdateLayerParameters(IList<double> output, eFittingProcedureModel fit, ISoilLayer layer)
    {
        if ((layer.soilModel == eSoilModel.MKZ && output.Count < 49) || (layer.soilModel == eSoilModel.GQ_H && output.Count < 51) || (layer.soilModel == eSoilModel.Yee && output.Count < 46))
        {
            return;
        }
        short type = GetFittingProcedureType(fit);
        layer.DMin = output[39];
        switch (layer.soilModel)
        {
            case eSoilModel.MKZ:
                layer.ReferenceStrain = output[40];
                layer.ReferenceStress = output[41];
                layer.Beta = output[42];
                layer.S = output[43];
                layer.b = output[44];
                layer.d = output[45];
                // Types 3 and 4 also carry P1 and P2, and only type 3 adds P3; this is the
                // unmapped type, not the remapped code the GQ/H and Yee fits send to their
                // routines.
                if (type > 2)
                {
                    layer.P1 = output[46];
                    layer.P2 = output[47];
                    if (type == 3)
                    {
                        layer.P3 = output[48];
                    }
                }
                break;
            case eSoilModel.GQ_H:
                // GQ/H leaves index 40 unread and starts at 41, so its P values sit at 47-49, one
                // slot later than MKZ's 46-48.
                layer.Theta1 = output[41];
                layer.Theta2 = output[42];
                layer.Theta3 = output[43];
                layer.Theta4 = output[44];
                layer.Theta5 = output[45];
                layer.A = output[46];
                if (type > 2)
                {
                    layer.P1 = output[47];
                    layer.P2 = output[48];
                    if (type == 3)
                    {
                        layer.P3 = output[49];
                    }
                }
                break;
            case eSoilModel.Yee:
                layer.alpha = output[40];
                layer.ReferenceStrain = output[41];
                layer.gamma1 = output[42];
                if (type > 2)
                {
                    // Yee's P values follow its three parameters directly, at 43-45.
                    layer.P1 = output[43];
                    layer.P2 = output[44];
                    if (type == 3)
                    {
                        layer.P3 = output[45];
                    }
                }
                break;
            default:
                break;
        }
    }

    public static IList<RefCurveData> FitGQHFunction(eFittingProcedureModel fit, IReferenceCurve rc, ISoilLayer fitlayer, Action<int> reportProgress, Func<bool> isCancelled)
    {
        short type = GetFittingProcedureType(fit);
        // Remaps the procedure code for the GQ/H routine: 4 becomes 1 and 3 becomes 2, so the
        // reduction variants are fitted like unconstrained and constrained fitting; 0, 1, 2 and -1
        // pass through.
        short typeGQH = type switch
        {
            4 => 1,
            3 => 2,
            _ => type,
        };
        // Zero bounds become NaN before the call; because these are the static properties, the NaN
        // replaces the zero for every later reader as well.
        if (FitTheta3 == 0)
        {
            FitTheta3 = double.NaN;
        }
        if (FitModulusMin == 0)
        {
            FitModulusMin = double.NaN;
        }
        if (FitModulusMax == 0)
        {
            FitModulusMax = double.NaN;
        }
        if (FitDampMin == 0)
        {
            FitDampMin = double.NaN;
        }
        if (FitDampMax == 0)
        {
            FitDampMax = double.NaN;
        }
        // The spreads copy the curve's sequences into arrays; FitStrengthMin is passed divided by
        // 100, e.g. 50 becomes 0.5.
        DSCurveGQ.fit_GQ(rc.curveDynamics.Count, [.. rc.Strains], [.. rc.Ggmax], [.. rc.Damping], typeGQH, fitlayer.ShearModulus, fitlayer.ShearStrength, FitTheta3, FitModulusMin, FitModulusMax, FitStrengthMin / 100, FitDampMin, FitDampMax, out var output, 1, reportProgress, isCancelled);
        UpdateLayerParameters(output, fit, fitlayer);
        return CreateFitCurveData(output, fitlayer);
    }

    public static IList<RefCurveData> FitMKZFunction(eFittingProcedureModel fit, IReferenceCurve rc, ISoilLayer fitlayer, Action<int> reportProgress, Func<bool> isCancelled)
    {
        short type = GetFittingProcedureType(fit);
        // MKZ gets the unmapped type and none of the layer's modulus, strength or the static
        // bounds.
        DSCurveMKZ.fit_MKZ(rc.curveDynamics.Count, [.. rc.Strains], [.. rc.Ggmax], [.. rc.Damping], type, reportProgress, isCancelled, out var output);
        UpdateLayerParameters(output, fit, fitlayer);
        return CreateFitCurveData(output, fitlayer);
    }

    public static IList<RefCurveData> FitYeeFunction(eFittingProcedureModel fit, IReferenceCurve rc, ISoilLayer fitlayer, Action<int> reportProgress, Func<bool> isCancelled)
    {
        short type = GetFittingProcedureType(fit);
        short typeYee = type switch
        {
            4 => 1,
            3 => 2,
            _ => type,
        };
        // Yee gets the remapped code plus the layer's modulus and strength, but no bounds.
        DSCurveYee.FitYee(rc.curveDynamics.Count, [.. rc.Strains], [.. rc.Ggmax], [.. rc.Damping], typeYee, fitlayer.ShearModulus, fitlayer.ShearStrength, out var output, reportProgress, isCancelled);
        UpdateLayerParameters(output, fit, fitlayer);
        return CreateFitCurveData(output, fitlayer);
    }


    /// <summary>
    /// Any value other than the five handled ones returns -1, which the fit functions pass on to
    /// their routines unchanged.
    /// </summary>
    public static short GetFittingProcedureType(eFittingProcedureModel fit)
    {
        //Initial required
        if (fit == eFittingProcedureModel.MRF)
        {
            return 0;
        }
        //Unconstrained
        if (fit == eFittingProcedureModel.MRDF)
        {
            return 1;
        }
        //Constrained
        if (fit == eFittingProcedureModel.DF)
        {
            return 2;
        }
        //Initial with reduction constraint
        if (fit == eFittingProcedureModel.MRDF_UIUC)
        {
            return 3;
        }
        //Unconstrained with reduction constraint
        if (fit == eFittingProcedureModel.MRDF_Derendeli)
        {
            return 4;
        }

        return -1;
    }
}

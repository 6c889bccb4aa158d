using CommonCode;
using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

/// <summary>
/// Base class for PWP models containing common properties.
/// </summary>
public abstract class PWPModelBase : IPWPModel
{
    protected readonly ISoilLayer model;

    protected PWPModelBase(ISoilLayer model)
    {
        this.model = model;
    }

    /// <summary>
    /// These three values are shared by every pore-pressure model and pass through unconverted.
    /// </summary>
    public double MaxRu => model.MaxRu;
    public double Cv => model.Cv;
    public double CvExponent => model.Cv_Exponent;
}

/// <summary>
/// Implementation of the Vucetic Dobry PWP model for Sand.
/// </summary>
public class SandVuceticDobryPWPModel : PWPModelBase, ISandVuceticDobryPWPModel
{
    public SandVuceticDobryPWPModel(ISoilLayer model) : base(model)
    {
    }

    /// <summary>
    /// F1 and F2 come from pwp_f and pwp_F, two fields that differ only in case.
    /// </summary>
    public double F1 => model.pwp_f;
    public double S => model.pwp_s;
    public double P => model.pwp_p;
    public double F2 => model.pwp_F;
    /// <summary>
    /// Threshold strain passes through as stored, without the percent conversion applied elsewhere.
    /// </summary>
    public double ThresholdStrain => model.pwp_gamma_tvp;

    /// <summary>
    /// Vucetic-Dobry, GMP and Park-Ahn all read the same pwp_v field as their degradation
    /// parameter.
    /// </summary>
    public double DegradationParameter => model.pwp_v;
}

/// <summary>
/// Implementation of the Matasovic PWP model for Clay.
/// </summary>
public class ClayMatasovicPWPModel : PWPModelBase, IClayMatasovicPWPModel
{
    public ClayMatasovicPWPModel(ISoilLayer model) : base(model)
    {
    }

    public double A => model.pwp_A;
    public double B => model.pwp_B;
    public double C => model.pwp_C;
    public double D => model.pwp_D;
    /// <summary>
    /// S reads the same pwp_s field that the sand Vucetic-Dobry model uses.
    /// </summary>
    public double S => model.pwp_s;
    public double R => model.pwp_r;
    public double ThresholdStrain => model.pwp_gamma_tvp;
}

/// <summary>
/// Implementation of the GMP PWP model for Sand.
/// </summary>
public class SandGMPPWPModel : PWPModelBase, ISandGMPPWPModel
{
    public SandGMPPWPModel(ISoilLayer model) : base(model)
    {
    }

    public double Alpha => model.pwp_alpha;
    /// <summary>
    /// Relative density and fines content pass through in the layer's own units.
    /// </summary>
    public double RelativeDensity => model.pwp_D_r;
    public double FinesContent => model.pwp_FC;
    public double DegradationParameter => model.pwp_v;
}

/// <summary>
/// Implementation of the Park Ahn PWP model for Sand.
/// </summary>
public class SandParkAhnPWPModel : PWPModelBase, ISandParkAhnPWPModel
{
    public SandParkAhnPWPModel(ISoilLayer model) : base(model)
    {
    }

    public double Alpha => model.pwp_alpha;
    public double Beta => model.pwp_beta;
    /// <summary>
    /// DamageMax reads pwp_D_ru.
    /// </summary>
    public double DamageMax => model.pwp_D_ru;
    public double CSRThreshold => model.pwp_CSRt;
    public double DegradationParameter => model.pwp_v;
}

/// <summary>
/// Implementation of the General Berrill Davis PWP model.
/// </summary>
public class GeneralBerrillDavisPWPModel : PWPModelBase, IGeneralBerrillDavisPWPModel
{
    public GeneralBerrillDavisPWPModel(ISoilLayer model) : base(model)
    {
    }

    /// <summary>
    /// Alpha and Beta read the same pwp_alpha and pwp_beta fields as the Park-Ahn model.
    /// </summary>
    public double Alpha => model.pwp_alpha;
    public double Beta => model.pwp_beta;
    public double DegradationParameter => model.pwp_v;
}

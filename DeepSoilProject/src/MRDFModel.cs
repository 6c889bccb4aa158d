/*
 * Maps a soil layer's reduction factor formulation and its three parameters P1, P2 and P3 onto the
 * compute-file MRDF interface.
 */
using CommonCode;
using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

public class MRDFModel : IMRDF
{
    private readonly ISoilLayer model;

    public MRDFModel(ISoilLayer model)
    {
        this.model = model;
    }

    /// <summary>
    /// Any formulation other than None, Darendeli or UIUC throws ArgumentException when this
    /// property is read, not when the model is constructed.
    /// </summary>
    public MRDFType MRDFType =>
        model.reductionFactorFormulation switch
        {
            eReductionFactorFormulation.None => MRDFType.None,
            eReductionFactorFormulation.MRDF_Darendeli => MRDFType.Darendeli,
            eReductionFactorFormulation.MRDF_UIUC => MRDFType.UIUC,
            _ => throw new ArgumentException(
                $"Unsupported reduction factor formulation type: {model.reductionFactorFormulation}")
        };

    public double P1 => model.P1;
    public double P2 => model.P2;
    public double P3 => model.P3;
}

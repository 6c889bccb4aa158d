/*
 * One layer: its index, thickness, water table and output flags, and its soil, MRDF and PWP
 * models.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface ISoilLayer {
    int index { get; }
    double thickness { get; }
    bool isWaterTableAtTop { get; }
    bool wantOutput { get; }
    ISoilModel soilModel { get; }
    IMRDF MRDF { get; }
    IPWPModel PWPModel { get; }
}

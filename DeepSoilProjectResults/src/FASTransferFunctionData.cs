/*
 * One frequency and FAS-ratio pair parsed from a transfer-function text file.
 */
namespace DeepSoilProject.Results;

public class FASTransferFunctionData
{
    public double Frequency;
    public double FASRatio;

    public FASTransferFunctionData(double frequency, double FASRatio)
    {
        this.Frequency = frequency;
        this.FASRatio = FASRatio;
    }
}

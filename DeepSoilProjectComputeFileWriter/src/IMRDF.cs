/*
 * Selects a variant through MRDFType and supplies three parameters, P1 to P3.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IMRDF {
    MRDFType MRDFType { get; }
    double P1 { get; }
    double P2 { get; }
    double P3 { get; }
}

/*
 * A soil model given as a list of points, each pairing a strain with a modulus and a damping
 * value.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IDiscretePointData {
    double strain { get; }
    double modulus { get; }
    double damping { get; }
}

public interface IDiscretePointsModel : ISoilModel {
    IList<IDiscretePointData> points { get; }
}

/*
 * A viscous damping variant given by a type and a list of values.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IRayleighDamping : IViscousDamping {
		public RayleighDampingType type { get; }

		public IList<double> values { get; }
	}
}

namespace DeepSoilProject
{
    /// <summary>
    /// Represents FEM-specific inputs for a soil layer.
    /// </summary>
    public class FEMInputLayer
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Only P0 is given a default here, and every other numeric input starts at zero.
        /// </summary>
        public FEMInputLayer(string name)
        {
            Name = name;

            // Cohesion defaults to -1, triggering automatic calculation.
            P0 = -1;
        }

        /// <summary>
        /// Bulk modulus or Poisson's ratio for FEM-DS.
        /// </summary>
        public eBulkModulusDefinition BulkModulusDefinition { get; set; }

        /// <summary>
        /// Value of bulk modulus or Poisson's ratio.
        /// </summary>
        public double DefinitionRatio { get; set; }

        /// <summary>
        /// Coefficient of lateral earth pressure at rest.
        /// Also used for layers that use strength to calculate P0.
        /// </summary>
        public double K0 { get; set; }

        /// <summary>
        /// Coefficient a0 for FEM-DS initial stress defintion.
        /// </summary>
        public double a0 { get; set; }

        /// <summary>
        /// Coefficient a1 for FEM-DS initial stress defintion.
        /// </summary>
        public double a1 { get; set; }

        /// <summary>
        /// Coefficient a2 for FEM-DS initial stress defintion.
        /// </summary>
        public double a2 { get; set; }

        /// <summary>
        /// Exponent for FEM-DS initial stress defintion.
        /// </summary>
        public double b { get; set; }

        /// <summary>
        /// Cohesion (c') of the soil (only used for the FEM-DS model).  Default is -1 which triggers the
        /// automatic calculation based on soil strength.
        /// </summary>
        public double P0 { get; set; }

        /// <summary>
        /// Slope of effective PI versus cyclic stress ratio correlation.
        /// </summary>
        public double Ndsr { get; set; }

        /// <summary>
        /// Maximum excess pore pressure at instability.
        /// </summary>
        public double A0 { get; set; }

        /// <summary>
        /// Permeability for fluid solver.
        /// </summary>
        public double Permeability { get; set; }

        /// <summary>
        /// Porosity for fluid solver.
        /// </summary>
        public double Porosity { get; set; }
    }
}

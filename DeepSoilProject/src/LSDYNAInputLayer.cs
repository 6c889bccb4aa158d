/*
 * Holds per-layer bulk modulus settings and their related coefficients as plain settable
 * properties, with no checks on their values.
 */
namespace DeepSoilProject
{
    public class LSDYNAInputLayer
    {
        public LSDYNAInputLayer(string Name, eBulkModulusDefinition BulkModulusDefinition, double DefinitionRatio, double K0, double a0, double a1, double a2, double b,
        double P0, double Ndsr, double A0)
        {
            this.Name = Name;
            this.BulkModulusDefinition = BulkModulusDefinition;
            this.DefinitionRatio = DefinitionRatio;
            this.K0 = K0;
            this.a0 = a0;
            this.a1 = a1;
            this.a2 = a2;
            this.b = b;
            this.P0 = P0;
            this.Ndsr = Ndsr;
            this.A0 = A0;
        }
        /// <summary>
        /// Short form for layers that need only the name, the modulus definition, its ratio and K0,
        /// so a0, a1, a2, b, P0, Ndsr and A0 stay at 0.
        /// </summary>
        public LSDYNAInputLayer(string name, eBulkModulusDefinition BulkModulusDefinition, double DefinitionRatio, double K0) { 
            Name = name;
            this.BulkModulusDefinition = BulkModulusDefinition;
            this.DefinitionRatio = DefinitionRatio;
            this.K0 = K0;
        }
        /// <summary>
        /// Both constructors assign Name, so this empty default is replaced by whatever the caller
        /// passes, null included.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        public eBulkModulusDefinition BulkModulusDefinition { get; set; }
        public double DefinitionRatio { get; set; }
        public double K0 { get; set; }
        public double a0 { get; set; }
        public double a1 { get; set; }
        public double a2 { get; set; }
        public double b { get; set; }
        public double P0 { get; set; }
        public double Ndsr { get; set; }
        public double A0 { get; set; }
    }
}

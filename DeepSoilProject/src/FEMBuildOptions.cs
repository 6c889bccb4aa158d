using DeepSoilProject.FEM;

namespace DeepSoilProject
{
    /// <summary>
    /// Analysis options FEMInputBuilder writes into the FEM input file beside the layers and
    /// materials. Zero times and steps mean "take them from the motion files".
    /// </summary>
    public class FEMBuildOptions
    {
        public const string PpModeBiot = "biot";
        public const string PpModeTotalStress = "total_stress";

        /// <summary>
        /// Results go to this subfolder of the input file's folder, where the result readers look.
        /// </summary>
        public static readonly string DefaultOutputDir = Results.MotionResultDirectory.FEMOutputFolder;

        public double ColumnWidthX { get; set; } = 1.0;
        public double ColumnWidthY { get; set; } = 1.0;

        public int ISoilWaterFlag { get; set; }
        public bool IsLinear { get; set; }
        public bool IsMasing { get; set; }

        /// <summary>
        /// Bulk modulus of the pore fluid (water, in kPa).
        /// </summary>
        public double Kf { get; set; } = 2.2e6;
        public double Porosity { get; set; } = 0.4;
        public double GlobalPermeability { get; set; }

        public double TotalTime { get; set; }
        public double Dt { get; set; }
        public double OutputDt { get; set; }
        public double CflFactor { get; set; }
        public double Gravity { get; set; } = 9.81;
        public bool GravitySustain { get; set; } = true;
        public string BaseType { get; set; } = "rigid";
        public string PpMode { get; set; } = PpModeTotalStress;
        public bool DrainageSurface { get; set; }
        public int NumThreads { get; set; } = 1;

        public string? XMotionFile { get; set; }
        public string? YMotionFile { get; set; }
        public string? ZMotionFile { get; set; }

        /// <summary>
        /// Motion files start with a "count time-step" header line.
        /// </summary>
        public int MotionSkipLines { get; set; } = 1;
        public double? MotionScaleFactor { get; set; }
        public bool IsUniDirectional { get; set; } = true;
        public bool IsTriDirectional { get; set; }

        public eFEMOutputMode OutputMode { get; set; } = eFEMOutputMode.AllLayers;
        public int[] OutputLayerIndices { get; set; } = Array.Empty<int>();
        public double[] OutputDepths { get; set; } = Array.Empty<double>();
        public bool WriteElementHistory { get; set; }
        public bool WriteVelDisp { get; set; }
        public string OutputDir { get; set; } = DefaultOutputDir;
    }
}

/*
 * Wraps one profile soil layer as the ComputeFileWriter.ISoilLayer view, passing geometry and
 * output flags straight through. It picks a soil-model adapter from the layer's soilModel and a
 * pore-pressure adapter from its pwpModel. The soil-model adapters share SoilModelBase, which
 * exposes the common unit weight, shear wave velocity, damping and stress values, and only
 * MKZModel also needs the project units to convert its reference stress. Every adapter holds the
 * same layer reference and reads it at access time rather than copying values.
 */
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using EngineeringUnits.Units;
using System;

namespace DeepSoilProject {
    public class ComputeFileSoilLayer : ComputeFileWriter.ISoilLayer {
        private readonly ISoilLayer model;
        private readonly IProvideUnits units;

        /// <summary>
        /// Taken from the layer's 1-based index, so the first layer reports 1.
        /// </summary>
        public int index => model.Index1Based;

        public double thickness => model.Thickness;

        public bool isWaterTableAtTop => model.waterTableAtTop;

        public bool wantOutput => model.wantResultOutput;

        /// <summary>
        /// Each read builds a new adapter; only MKZ receives the units because only its reference
        /// stress is unit-converted.
        /// </summary>
        public ComputeFileWriter.ISoilModel soilModel {
            get {
                return model.soilModel switch {
                    DeepSoilFile.eSoilModel.GQ_H => new GQHModel(model),
                    DeepSoilFile.eSoilModel.MKZ => new MKZModel(model, units),
                    DeepSoilFile.eSoilModel.Linear => new LinearModel(model),
                    DeepSoilFile.eSoilModel.Points => new DiscretePointsModel(model),
                    DeepSoilFile.eSoilModel.Yee => new YeeModel(model),
                    _ => throw new ArgumentException($"Unsupported soil model type: {model.soilModel}"),
                };
            }
        }

        public ComputeFileWriter.IMRDF MRDF => new MRDFModel(model);

        /// <summary>
        /// None returns null rather than throwing, so a caller must allow for a missing
        /// pore-pressure model; only enum values not listed here throw.
        /// </summary>
        public ComputeFileWriter.IPWPModel PWPModel {
            get {
                return model.pwpModel switch {
                    DeepSoilFile.ePWPModel.Sand_Vucetic_Dobry => new SandVuceticDobryPWPModel(model),
                    DeepSoilFile.ePWPModel.Clay_Matasovic => new ClayMatasovicPWPModel(model),
                    DeepSoilFile.ePWPModel.Sand_GMP => new SandGMPPWPModel(model),
                    DeepSoilFile.ePWPModel.Sand_Park_Ahn => new SandParkAhnPWPModel(model),
                    DeepSoilFile.ePWPModel.General_Berrill_Davis => new GeneralBerrillDavisPWPModel(model),
                    DeepSoilFile.ePWPModel.None => null,
                    _ => throw new ArgumentException($"Unsupported pwp model type: {model.pwpModel}"),
                };
            }
        }

        public ComputeFileSoilLayer(ISoilLayer model, IProvideUnits units) {
            this.model = model;
            this.units = units;
        }
    }

    public abstract class SoilModelBase : ComputeFileWriter.ISoilModel {
        protected readonly ISoilLayer model;

        protected SoilModelBase(ISoilLayer model) {
            this.model = model;
        }

        public double unitWeight => model.UnitWeight;

        public double shearWaveVelocity => model.ShearWaveVelocity;

        /// <summary>
        /// DMin goes through PercentToRatio before it is exposed, the same conversion applied to
        /// the MKZ reference strain.
        /// </summary>
        public double smallStrainDampingRatio => Helpers.ComputeFileHelpers.PercentToRatio(model.DMin);

        public double effectiveVerticalStress => model.EffectiveVerticalStress;
    }

    public class MKZModel : SoilModelBase, ComputeFileWriter.IMKZModel {
        private readonly IProvideUnits units;

        public MKZModel(ISoilLayer model, IProvideUnits units) : base(model) {
            this.units = units;
        }

        public double referenceStrain => Helpers.ComputeFileHelpers.PercentToRatio(model.ReferenceStrain);

        /// <summary>
        /// Converts from the project's pressure unit to megapascals with EngineeringUnits; for
        /// example a stored 100 with units.pressure in kilopascals yields 0.1.
        /// </summary>
        public double referenceStress => Pressure.From(model.ReferenceStress, units.pressure).As(PressureUnit.Megapascal);

        public double beta => model.Beta;

        public double s => model.S;

        public double b => model.b;

        public double d => model.d;
    }

    public class GQHModel : SoilModelBase, ComputeFileWriter.IGQHModel {
        public GQHModel(ISoilLayer model) : base(model) { }

        public double shearStrength => model.ShearStrength;

        public double theta1 => model.Theta1;

        public double theta2 => model.Theta2;

        public double theta3 => model.Theta3;

        public double theta4 => model.Theta4;

        public double theta5 => model.Theta5;

        public double A => model.A;
    }

    /// <summary>
    /// Adds nothing beyond the values inherited from the shared base.
    /// </summary>
    public class LinearModel : SoilModelBase, ComputeFileWriter.ILinearModel {
        public LinearModel(ISoilLayer model) : base(model) { }
    }
}

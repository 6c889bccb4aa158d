/*
 * Wraps a SoilLayer model as a mean profile layer. It holds its own copies of the model's shear
 * wave and shear strength depth lists, keeps the two variation options on the model, and builds
 * the property tree that the grid shows, based on the soil model and those options.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using QuasaLia;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels
{
    public class MeanProfileSoilLayerVM : SoilLayerVM, IMeanProfileSoilLayer
    {
        /// <summary>
        /// These empty lists are used only when the model's list is null. Otherwise the constructor
        /// copies the model entries into a new collection, so adding or removing items here leaves
        /// the model list alone until MeanProfileVM writes them back.
        /// </summary>
        public IList<VaryWithDepthValue> shearWaveValues { get; } = new ObservableCollection<VaryWithDepthValue>();
        public IList<VaryWithDepthValue> shearStrengthValues { get; } = new ObservableCollection<VaryWithDepthValue>();

        public MeanProfileSoilLayerVM(SoilLayer model) : base(model)
        {
            if (model.shearWaveValues != null) { shearWaveValues = new ObservableCollection<VaryWithDepthValue>(model.shearWaveValues); }
            if (model.shearStrengthValues != null) { shearStrengthValues = new ObservableCollection<VaryWithDepthValue>(model.shearStrengthValues); }
        }

        /// <summary>
        /// MeanProfileSoilLayerUCVM's subDialogLaunch matches this property by name to open the
        /// velocity depth table.
        /// </summary>
        [QuasaLia.DisplayProperty("Shear wave velocity variation")]
        [ComboProperty(typeof(eVaryWithDepthOption))]
        [SubDialogProperty]
        [ResettingProperty]
        public eVaryWithDepthOption shearWaveVelocityVariation
        {
            get { return model.shearWaveVelocityVariation; }
            set
            {
                // The toolkit's SetProperty overload writes to the model through the callback and
                // raises change events only when the value differs.
                SetProperty(model.shearWaveVelocityVariation, value,
                    model, static (m, v) => m.shearWaveVelocityVariation = v);
            }
        }

        [QuasaLia.DisplayProperty("Shear strength variation")]
        [ComboProperty(typeof(eVaryWithDepthOption))]
        [SubDialogProperty]
        [ResettingProperty]
        public eVaryWithDepthOption shearStrengthVariation
        {
            get { return model.shearStrengthVariation; }
            set
            {
                SetProperty(model.shearStrengthVariation, value,
                    model, static (m, v) => m.shearStrengthVariation = v);
            }
        }

        public override IQuasaLiaTree buildTree()
        {
            var requestResponse = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage());
            var project = requestResponse.Response;
            // Example: GQ_H with velocity set to Vary_With_Depth and strength set to
            // Constant_Value gives UnitWeight, EffectiveVerticalStress,
            // shearWaveVelocityVariation, shearStrengthVariation and ShearStrength. The constant
            // value node appears only while its option is Constant_Value.
            QuasaLiaTree tree = new QuasaLiaTree(this);
            tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.UnitWeight));
            tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.EffectiveVerticalStress));

            // GQ/H and Yee use shear strength, as in the layer table; MKZ shows it too, since the
            // mean profile check asks every nonlinear layer for it. Linear shows velocity only.
            // Other soil models show only unit weight and stress.
            switch (soilModel)
            {
                case eSoilModel.GQ_H:
                case eSoilModel.MKZ:
                case eSoilModel.Yee:

                    tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.shearWaveVelocityVariation));
                    if (shearWaveVelocityVariation == eVaryWithDepthOption.Constant_Value)
                    {
                        tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.ShearWaveVelocity));
                    }


                    tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.shearStrengthVariation));
                    if (shearStrengthVariation == eVaryWithDepthOption.Constant_Value)
                    {
                        tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.ShearStrength));
                    }

                    break;
                case eSoilModel.Linear:

                    tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.shearWaveVelocityVariation));

                    if (shearWaveVelocityVariation == eVaryWithDepthOption.Constant_Value)
                    {
                        tree.AddNodeToRoot(nameof(IMeanProfileSoilLayer.ShearWaveVelocity));
                    }

                    break;
            }
            return tree;
        }
    }
}

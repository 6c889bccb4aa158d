/*
 * Soil-layer view model for the element test. It fixes the layer as below groundwater and exposes
 * effective stress plus restricted soil-model and damping-model selectors over the SoilLayer
 * model. It also builds a property tree whose groups show only the parameters of the chosen
 * models. The selectors cast to and from the model's own enums, and buildTree reads the model-side
 * values to pick which child nodes appear.
 */
using QuasaLia;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class ElementTestSoilLayerVM : SoilLayerVM
    {
        public ElementTestSoilLayerVM(SoilLayer model) : base(model) 
        {
            // Forced true so every element-test layer starts below groundwater, whatever the
            // SoilLayer passed in held.
            isBelowGroundwater = true;
        }

        [DisplayProperty("Effective stress", "pressure")]
        public double EffectiveStress { get => model.EffectiveVerticalStress; set => SetProperty(model.EffectiveVerticalStress, value, model, (m, v) => m.EffectiveVerticalStress = v); }


        [DisplayProperty("Soil model")]
        [ResettingProperty]
        [ComboProperty(typeof(eElementTestSoilModel))]
        public eElementTestSoilModel testSoilModel { get => (eElementTestSoilModel)model.soilModel; set => SetProperty(model.soilModel, (eSoilModel)value, model, (m, v) => m.soilModel = v); }


        [DisplayProperty("Damping model")]
        [ResettingProperty]
        [ComboProperty(typeof(eDampingModel))]
        public eDampingModel dampingModel { get => (eDampingModel)model.reductionFactorFormulation; set => SetProperty(model.reductionFactorFormulation, (eReductionFactorFormulation)value, model, (m, v) => m.reductionFactorFormulation = v); }

        public override IQuasaLiaTree buildTree()
        {
            QuasaLiaTree fulltree = new QuasaLiaTree(this);

            fulltree.AddNodeToRoot("EffectiveStress");
            fulltree.AddNodeToRoot("UnitWeight");
            fulltree.AddNodeToRoot("ShearWaveVelocity");

            // AddNodeToRoot returns the index of the new node, which AddNodeAsChild uses to nest
            // the selector and its parameters under this group.
            int currentNode = fulltree.AddNodeToRoot("Soil model properties");
            fulltree.AddNodeAsChild(currentNode, "testSoilModel");

            // Switches on the base soilModel, which holds the value testSoilModel sets; any model
            // not listed shows only the selector.
            switch (soilModel)
            {
                case eSoilModel.MKZ:  // sand
                    {
                        fulltree.AddNodeAsChild(currentNode, "ReferenceStrain");
                        fulltree.AddNodeAsChild(currentNode, "ReferenceStress");
                        fulltree.AddNodeAsChild(currentNode, "Beta");
                        fulltree.AddNodeAsChild(currentNode, "S");
                        fulltree.AddNodeAsChild(currentNode, "b");
                        fulltree.AddNodeAsChild(currentNode, "d");
                        break;
                    }
                case eSoilModel.GQ_H:  // hardin
                    {
                        fulltree.AddNodeAsChild(currentNode, "ShearStrength");
                        fulltree.AddNodeAsChild(currentNode, "Theta1");
                        fulltree.AddNodeAsChild(currentNode, "Theta2");
                        fulltree.AddNodeAsChild(currentNode, "Theta3");
                        fulltree.AddNodeAsChild(currentNode, "Theta4");
                        fulltree.AddNodeAsChild(currentNode, "Theta5");
                        fulltree.AddNodeAsChild(currentNode, "A");
                        break;
                    }
                case eSoilModel.Yee:  //pysimple
                    {
                        fulltree.AddNodeAsChild(currentNode, "ShearStrength");
                        fulltree.AddNodeAsChild(currentNode, "ReferenceStrain");
                        fulltree.AddNodeAsChild(currentNode, "alpha");
                        fulltree.AddNodeAsChild(currentNode, "gamma1");
                        break;
                    }
            }


            currentNode = fulltree.AddNodeToRoot("Damping Properties");
            fulltree.AddNodeAsChild(currentNode, "dampingModel");

            // UIUC adds three parameters and Darendeli two, while None or any other value leaves
            // only the selector.
            switch (reductionFactorFormulation)
            {
                case eReductionFactorFormulation.MRDF_UIUC:
                    fulltree.AddNodeAsChild(currentNode, "P1");
                    fulltree.AddNodeAsChild(currentNode, "P2");
                    fulltree.AddNodeAsChild(currentNode, "P3");
                    break;
                case eReductionFactorFormulation.MRDF_Darendeli:
                    fulltree.AddNodeAsChild(currentNode, "P1");
                    fulltree.AddNodeAsChild(currentNode, "P2");
                    break;
                case eReductionFactorFormulation.None:
                    break;
            }

            return fulltree;
        }
    }
}

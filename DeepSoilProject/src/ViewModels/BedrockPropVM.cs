/*
 * Exposes a bedrock layer model to the property tree, with each property reading and writing
 * straight through to the wrapped IBedrockLayer. buildTree chooses which properties appear from
 * two sources: the project settings, fetched over the default weak-reference messenger, and the
 * layer's own current values. The properties marked ResettingProperty are exactly those whose
 * values buildTree branches on: halfspace option, last-layer Cv and deconvolution. The optional
 * layer retriever decides whether the deconvolution layer is picked from a soil layer list or
 * shown as a stored name. Picking from the list writes the layer's ID, name and 1-based index back
 * to the model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.Linq;
using DeepSoilFile;
using CommunityToolkit.Mvvm;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public class BedrockPropVM : ObservableObject, IQuasaLia
    {
        /// <summary>
        /// Presents the model's boolean ElasticHalfSpace flag as a two-way combo choice.
        /// </summary>
        public enum eHalfspaceOption
        {
            [DescriptionWithFileLabel("Elastic halfspace", "Elastic")]
            ELASTIC,
            [DescriptionWithFileLabel("Rigid halfspace", "Rigid")]
            RIGID
        }


        /// <summary>
        /// Presents the model's boolean OutputMotionWithin flag as a two-way combo choice.
        /// </summary>
        public enum eOutputMotionOption
        {
            [DescriptionWithFileLabel("Within", "Within")]
            WITHIN,
            [DescriptionWithFileLabel("Equivalent outcrop", "EquivalentOutcrop")]
            EQUIVALENT_OUTCROP
        }

        /// <summary>
        /// The retriever may be left null; soilLayerList is then empty, and the tree shows
        /// selectedLayerName instead of the list.
        /// </summary>
        public BedrockPropVM(IBedrockLayer layer, ISoilLayersRetriever soilLayersRetriever = null)
        {
            model = layer;
            this.soilLayersRetriever = soilLayersRetriever;
        }

        private ISoilLayersRetriever soilLayersRetriever { get; }

        private IBedrockLayer model { get; }


        /// <summary>
        /// Filled in by the selectedLayer setter when a layer is chosen, and shown in the tree only
        /// when there is no retriever.
        /// </summary>
        [DisplayProperty("Motion recorded at top of layer")]
        public string selectedLayerName { get; set; } = string.Empty;


        public IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            var tree = new QuasaLiaTree(this);

            tree.AddNodeToRoot(nameof(HalfspaceOption));
            // For a rigid halfspace, no material properties are listed, only the option itself.
            if (HalfspaceOption == eHalfspaceOption.ELASTIC)
            {
                tree.AddNodeToRoot(nameof(ShearWaveVelocity));
                // P-wave velocity is listed only for the finite element solver combined with
                // tridirectional input motion.
                if (settings.solverType == SolverType.FiniteElementMethod &&
                    settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional)
                {
                    tree.AddNodeToRoot(nameof(PWaveVelocity));
                }
                tree.AddNodeToRoot(nameof(UnitWeight));
                tree.AddNodeToRoot(nameof(DampingRatio));
            }

            if (settings.areHalfspaceOptionsEnabled)
            {
                // AddNodeToRoot returns the new node's handle, and AddNodeAsChild uses that handle
                // to group the porewater pressure entries under one heading.
                int pwpRoot = tree.AddNodeToRoot("Halfspace porewater pressure");
                // With a permeable bottom, the flag is editable, and HalfspaceCV appears only
                // while the flag is off. With an impermeable bottom, only the read-only entry is
                // shown.
                if(settings.bottomProfilePermeable)
                {
                    tree.AddNodeAsChild(pwpRoot, nameof(UseLastLayerCV));
                    if (!UseLastLayerCV)
                        tree.AddNodeAsChild(pwpRoot, nameof(HalfspaceCV));
                }
                else
                {
                    tree.AddNodeAsChild(pwpRoot, nameof(UseLastLayerCVReadOnly));
                }
                
            }

            // Deconvolution options appear for every solution type except time domain.
            if (settings.solutionType != SolutionType.TimeDomain)
            {
                int deconvRoot = tree.AddNodeToRoot("Deconvolution");
                tree.AddNodeAsChild(deconvRoot, nameof(Deconvolution));
                if (Deconvolution)
                {
                    // With a retriever, the user picks from the soil layer list; without one, only
                    // the stored name is shown.
                    tree.AddNodeAsChild(deconvRoot, soilLayersRetriever == null ? nameof(selectedLayerName): nameof(soilLayerList));

                    tree.AddNodeAsChild(deconvRoot, nameof(outputMotionOption));
                }
            }

            return tree;
        }

        [DisplayProperty("Halfspace option"), ComboProperty(typeof(eHalfspaceOption)), ResettingProperty]
        public eHalfspaceOption HalfspaceOption
        {
            // ELASTIC maps to true and RIGID to false, so the two-member enum round-trips the
            // stored boolean exactly.
            get => model.ElasticHalfSpace ? eHalfspaceOption.ELASTIC : eHalfspaceOption.RIGID;
            set
            {
                // This plain assignment bypasses SetProperty, so the change event is raised by
                // hand, and it is raised even when the value is unchanged.
                model.ElasticHalfSpace = value == eHalfspaceOption.ELASTIC;
                OnPropertyChanged(nameof(HalfspaceOption));
            }
        }


        [DisplayProperty("Shear wave velocity", propertyUnit: "VelocityString")]
        public double ShearWaveVelocity
        {
            get => model.ShearWaveVelocity;
            // SetProperty compares the old and new values, writes through the callback to the
            // model, and raises PropertyChanged only when the values differ.
            set => SetProperty(model.ShearWaveVelocity, value, model, (m,v) => m.ShearWaveVelocity = v);
        }

        [DisplayProperty("P-wave velocity", "[0,inf)", "VelocityString")]
        public double PWaveVelocity
        {
            get => model.PWaveVelocity;
            set => SetProperty(model.PWaveVelocity, value, model, (m, v) => m.PWaveVelocity = v);
        }

        [DisplayProperty("Unit weight", propertyUnit: "unit_weight")]
        public double UnitWeight
        {
            get => model.UnitWeight;
            set => SetProperty(model.UnitWeight, value, model, (m, v) => m.UnitWeight = v);
        }

        [DisplayProperty("Damping ratio (%)", "[0,inf)")]
        public double DampingRatio
        {
            get => model.DampingRatio;
            set => SetProperty(model.DampingRatio, value, model, (m, v) => m.DampingRatio = v);
        }



            
        [DisplayProperty("Use Cv of last layer"), ResettingProperty]
        public bool UseLastLayerCV
        {
            get => model.UseLastLayerCV;
            set => SetProperty(model.UseLastLayerCV, value, model, (m, v) => m.UseLastLayerCV = v);
        }

        [DisplayProperty("Use Cv of last layer")]
        [DisplayReadonlyStringValueProperty("")]
        public string UseLastLayerCVReadOnly
        {
            // The value is a constant and there is no setter, so this entry can't be edited.
            get => "Yes";
        }

        [DisplayProperty("Halfspace Cv", propertyUnit: "kinematic_acceleration")]
        public double HalfspaceCV
        {
            get => model.HalfspaceCV;
            set => SetProperty(model.HalfspaceCV, value, model, (m, v) => m.HalfspaceCV = v);
        }



        [DisplayProperty("Is deconvolution enabled"), ResettingProperty]
        public bool Deconvolution 
        {
            get => model.Deconvolution;
            set => SetProperty(model.Deconvolution, value, model, (m, v) => m.Deconvolution = v);
        }

        [DisplayProperty("Output motion for selected layers"), ComboProperty(typeof(eOutputMotionOption))]
        public eOutputMotionOption outputMotionOption
        {
            // Uses the same boolean mapping as HalfspaceOption: true means WITHIN, false means
            // EQUIVALENT_OUTCROP.
            get => model.OutputMotionWithin ? eOutputMotionOption.WITHIN : eOutputMotionOption.EQUIVALENT_OUTCROP;
            set
            {
                model.OutputMotionWithin = value == eOutputMotionOption.WITHIN;
                OnPropertyChanged(nameof(outputMotionOption));
            }
        }




        public ISoilLayer selectedLayer
        {
            // Looks up the stored ID in the current list. Yields null when no layer has that ID,
            // including when the list is empty because there is no retriever.
            get => soilLayerList.Where(x => x.ID == model.selectedLayerID).FirstOrDefault();
            set
            {
                // A null value clears the ID and sets the index to 0, but leaves selectedLayerName
                // as it was.
                model.selectedLayerID = value?.ID;
                if (value != null)
                    selectedLayerName = value.Name;
                
                // The index is 1-based: the first layer gives 1 and the third gives 3. A null
                // value gives 0, and a layer missing from the list also gives 0, since IndexOf
                // returns -1 and -1 + 1 = 0.
                model.MotionRecordedSoilLayerIndex = value != null ? soilLayerList.IndexOf(value) + 1 : 0;
            }
        }


        [DisplayProperty("Motion recorded at top of layer")]
        [ListComboPropertyDataProperty(typeof(ISoilLayer), nameof(ISoilLayer.Name), nameof(selectedLayer))]
        public IList<ISoilLayer> soilLayerList {
            // Returns a new empty list when there is no retriever; otherwise it re-reads the
            // retriever's list on every access. The empty setter discards any assignment.
            get => soilLayersRetriever == null ? new List<ISoilLayer>() : soilLayersRetriever.soilLayersNoBedrock; 
        set { }}

        

        
    }
}

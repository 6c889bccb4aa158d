using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace DeepSoilProject.ViewModels {

    public class ProfileVM : ObservableObject, IProfile {

        /// <summary>
        /// When bedrock is supplied, its values are copied into the model's existing bedrock layer
        /// rather than replacing the object, so the model keeps its own instance.
        /// </summary>
        public ProfileVM(Profile model, BedrockLayer bedrock = null) {

            this.model = model;

            //  NOTE: If profile.soilLayers.layers is null (as it may be when saved profile is loaded from file), create a new empty list for it.
            if (model.soilLayers == null) model.soilLayers = new List<SoilLayer>();

            //  Set soilLayers from model, when the VMs for individual layers are constructed
            soilLayers = new ObservableCollection<ISoilLayer>(model.soilLayers.Select(x => new SoilLayerVM(x)));

            if(bedrock != null)
            {
                model.bedrockLayer.CopyProperties(bedrock);
            }
            bedrockLayer = new BedrockLayerVM(model.bedrockLayer);
        }


        // NOTE: Both of the member are mirrored, e can get model from the viewmodel. This is suppose to be copy constructor.
        public ProfileVM(IProfile profile) 
        { 
            // Requires a defaults provider registered on the default messenger; the response is
            // used without a null check.
            var defaultsProvider = WeakReferenceMessenger.Default.Send<DefaultsProviderRequestMessage>().Response;
            model = defaultsProvider.GetDefault<Profile>();

            //  If output depths specified: use them
            if (profile.outputDepths != null) model.outputDepths = profile.outputDepths.ToList();

            //  Set soilLayers from model, when the VMs for individual layers are constructed
            soilLayers = new ObservableCollection<ISoilLayer>(profile.soilLayers.Select(
                x =>
                {
                    //  GetDefault is used to ensure that any PropertyChangedEvents on the new SoilLayer object will be delegated to SoilType collection
                    var s = new SoilLayerVM(defaultsProvider.GetDefault<SoilLayer>());  // Using provider ensures that PropertyChangedEvent will be delegated to correct place.
                    // Colour is rebuilt from its ARGB value after the property copy.
                    s.CopyProperties(x);
                    s.Color = System.Drawing.Color.FromArgb(x.Color.ToArgb());
                    
                    return s;
                }
                )
            );
            //  Set models soil layers from the VM soil layers
            soilLayersToModel();

            //  Copy BedrockLayer data
            if (profile.bedrockLayer is BedrockLayerVM bedrockVM) model.bedrockLayer.CopyProperties(bedrockVM.model);
            bedrockLayer = new BedrockLayerVM(model.bedrockLayer);
        }

        public Profile model { get; protected set; }

        public string Name { get => model.Name; set => SetProperty(model.Name, value, model, (m, v) => m.Name = v, nameof(Name)); }

        public IList<ISoilLayer> soilLayers { get; protected set; }

        /// <summary>
        /// Throws if any layer is not a SoilLayerVM.
        /// </summary>
        public virtual void soilLayersToModel() {
            model.soilLayers.Clear();
            foreach (var item in soilLayers.Cast<SoilLayerVM>().Select(x => x.model).ToList()) {
                model.soilLayers.Add(item);
            }
        }

        public IBedrockLayer bedrockLayer { get; protected set; }

        public IList<double> outputDepths => model.outputDepths;

        public double totalThickness => soilLayers.Sum(x => x.Thickness);

        /// <summary>
        /// A profile with no layers, or only zero-velocity layers, gives 0 rather than infinity.
        /// </summary>
        public double naturalFrequency => naturalPeriod==0 ? 0 : 1 / naturalPeriod;

        /// <summary>
        /// Uses the quarter-wavelength rule, T = Σ 4H/Vs; layers with zero velocity are skipped to
        /// avoid dividing by zero.
        /// </summary>
        public double naturalPeriod => soilLayers.Where(x => x.ShearWaveVelocity != 0).Sum(x => 4 * x.Thickness / x.ShearWaveVelocity);

        //required for IProfile
        public int GetSoilLayerIndex(ISoilLayer layer) => soilLayers.IndexOf(layer);

        public byte[] GetByteCopy() {
            return SerializeHelper.SerializeProfile(model);
        }
    }
}

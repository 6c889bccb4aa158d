/*
 * Wraps a Profile whose layers all become MeanProfileSoilLayerVM instances. The write-back method
 * rebuilds the model's layer list from them.
 */
using DeepSoilFile;
using System.Collections.ObjectModel;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class MeanProfileVM : ProfileVM
    {

        public MeanProfileVM(Profile model) : base(model)
        {
            soilLayers = new ObservableCollection<ISoilLayer>(model.soilLayers.Select(x => new MeanProfileSoilLayerVM(x)));

        }

        public override void soilLayersToModel()
        {
            // The model list is rebuilt in view order. The depth lists are copied back because
            // each layer view model holds its own copies. Cast throws if any layer is of another
            // type.
            model.soilLayers.Clear();
            foreach (MeanProfileSoilLayerVM layer in soilLayers.Cast<MeanProfileSoilLayerVM>().ToList())
            {
                model.soilLayers.Add(layer.model);
                model.soilLayers.Last().shearStrengthValues = layer.shearStrengthValues.ToList();
                model.soilLayers.Last().shearWaveValues = layer.shearWaveValues.ToList();
            }
        }
    }
}

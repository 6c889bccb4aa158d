/*
 * Lets the user pick one source soil layer and copy its properties onto the checked layers of a
 * list. The constructor checks every layer. The OK action copies onto each checked layer while
 * keeping that layer's name, and also its thickness when KeepThickness is set. It then clears the
 * checks and raises OnSaved.
 */
using LORRAVIA.CommonCode;
using System.Collections.ObjectModel;

namespace DeepSoilProject;

public class CopyLayerPropertiesUCVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
{
    ILayer _selectedSoilLayer;

    public event EventHandler OnSaved;

    public override string DefaultTitle => "Copy Layer Properties";
    public bool isResizable => true;
    public double DialogWidth => 500;
    public double DialogHeight => 400;

    public CopyLayerPropertiesUCVM(ISoilLayer selectedLayer, IList<ISoilLayer> soilLayers)
    {
        _selectedSoilLayer = selectedLayer;

        this.soilLayers = new ObservableCollection<ISoilLayer>(soilLayers);

        // Every layer starts checked, so by default the copy targets the whole list.
        foreach (var layer in soilLayers)
        {
            layer.IsSelected = true;
        }
    }

    public override Action OkayAction => new(() =>
    {
        foreach (var layer in soilLayers)
        {
            if (layer.IsSelected)
            {
                // Name and, when KeepThickness is set, thickness are saved before CopyProperties
                // overwrites them, then written back after it.
                string layerName = layer.Name;
                double thickness = _keepThickness ? layer.Thickness : 0;

                // The cast throws InvalidCastException if the chosen source is an ILayer that does
                // not implement ISoilLayer.
                layer.CopyProperties((ISoilLayer)SelectedSoilLayer);

                layer.IsSelected = false;
                if (_keepThickness)
                {
                    layer.Thickness = thickness;
                }

                layer.Name = layerName; //keep layer name
            }
        }

        SelectedSoilLayer.IsSelected = true;

        OnSaved?.Invoke(this, EventArgs.Empty);

        // Setting AllSelected to false unchecks every layer and raises change notifications for
        // AllSelected and SelectAllText.
        AllSelected = false;

        base.OkayAction();
    });

    public ILayer SelectedSoilLayer
    {
        get => _selectedSoilLayer;
        set
        {
            SetProperty(ref _selectedSoilLayer, value);
            // soilLayersToCopy is derived from SelectedSoilLayer, so its change is announced here
            // for bound lists to re-read it.
            OnPropertyChanged(nameof(soilLayersToCopy));
        }
    }

    public ObservableCollection<ISoilLayer> soilLayers { get; set; }
    /// <summary>
    /// Excludes the source by reference and builds a new list on every read.
    /// </summary>
    public IList<ISoilLayer> soilLayersToCopy => soilLayers.Where(x => x != SelectedSoilLayer).ToList();

    private bool _keepThickness = true;
    public bool KeepThickness
    {
        get => _keepThickness;
        set => SetProperty(ref _keepThickness, value);
    }

    public bool AllSelected
    {
        // True only when every layer is checked; an empty list also reads as true, so the button
        // then shows "Unselect all".
        get { return soilLayers.All(l => l.IsSelected); }
        set
        {
            foreach (var layer in soilLayers)
            {
                layer.IsSelected = value;
            }
            OnPropertyChanged(nameof(AllSelected));
            OnPropertyChanged(nameof(SelectAllText));
        }
    }
    public string SelectAllText => !AllSelected ? "Select all" : "Unselect all";
}

/*
 * Wraps a BedrockLayer so the UI can bind to its properties, writing each change straight into the
 * wrapped model. Most setters go through SetProperty with the model overload, which compares the
 * old and new value, applies the lambda to the model and raises PropertyChanged only when they
 * differ. The output member wraps the model's output in its own view model at construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using System.Drawing;

namespace DeepSoilProject.ViewModels;

public class BedrockLayerVM : ObservableObject, IBedrockLayer, ILayer
{
    public const double BedrockLayerFactor = 0.1;
    /// <summary>
    /// A fresh ID is generated on each construction, so it identifies this view-model instance
    /// rather than anything stored in the model.
    /// </summary>
    public BedrockLayerVM(BedrockLayer model)
    {
        this.model = model;
        ID = Guid.NewGuid();
        output = new SoilLayerOutputVM(this.model.output);
    }

    public BedrockLayer model { get; }

    public ILayerOutput output { get; }
    /// <summary>
    /// Selection is fixed at false and assignments are discarded, so a bedrock layer never reports
    /// itself as selected.
    /// </summary>
    public bool IsSelected { get => false; set { } }

    public string Title => "Layers";

    /// <summary>
    /// Clones the model and wraps the copy, which also creates a new ID and a new output wrapper.
    /// </summary>
    public IBedrockLayer Clone()
    {
        return new BedrockLayerVM(model.Clone());
    }

    /// <summary>
    /// NameWithIndex just returns Name, so it is raised here too to keep bindings on it in step.
    /// </summary>
    public string Name { get => model.Name; set { SetProperty(model.Name, value, model, (m, v) => m.Name = v); OnPropertyChanged(nameof(NameWithIndex)); } }

    public string NameWithIndex => Name;
    public Color Color { get => model.Color; set { SetProperty(model.Color, value, model, (m, v) => m.Color = v); } }
    /// <summary>
    /// Unlike its neighbours this setter assigns the model directly, so changing Thickness raises
    /// no PropertyChanged.
    /// </summary>
    public double Thickness { get => model.Thickness; set => model.Thickness = value; }
    public double UnitWeight { get => model.UnitWeight; set { SetProperty(model.UnitWeight, value, model, (m, v) => m.UnitWeight = v); } }
    public double ShearWaveVelocity { get => model.ShearWaveVelocity; set { SetProperty(model.ShearWaveVelocity, value, model, (m, v) => m.ShearWaveVelocity = v); } }
    public double PWaveVelocity { get => model.PWaveVelocity; set { SetProperty(model.PWaveVelocity, value, model, (m, v) => m.PWaveVelocity = v); } }
    public bool ElasticHalfSpace { get => model.ElasticHalfSpace; set { SetProperty(model.ElasticHalfSpace, value, model, (m, v) => m.ElasticHalfSpace = v); } }
    public double DampingRatio { get => model.DampingRatio; set { SetProperty(model.DampingRatio, value, model, (m, v) => m.DampingRatio = v); } }

    public bool UseLastLayerCV { get=> model.UseLastLayerCV; set { SetProperty(model.UseLastLayerCV, value, model, (m, v) => m.UseLastLayerCV = v); } }
    public double HalfspaceCV { get => model.HalfspaceCV; set { SetProperty(model.HalfspaceCV, value, model, (m, v) => m.HalfspaceCV = v); } }

    public bool Deconvolution { get => model.Deconvolution; set { SetProperty(model.Deconvolution, value, model, (m, v) => m.Deconvolution = v); } }
    public int MotionRecordedSoilLayerIndex { get => model.MotionRecordedSoilLayerIndex; set { SetProperty(model.MotionRecordedSoilLayerIndex, value, model, (m, v) => m.MotionRecordedSoilLayerIndex = v); } }
    public bool OutputMotionWithin { get => model.OutputMotionWithin; set { SetProperty(model.OutputMotionWithin, value, model, (m, v) => m.OutputMotionWithin = v); } }
    public Guid ID { get; }
    /// <summary>
    /// Always false, so the bedrock layer reports that it cannot be removed.
    /// </summary>
    public bool canRemove => false;

    public Guid? selectedLayerID 
    {
        get => model.selectedLayerID;
        set { SetProperty(model.selectedLayerID, value, model, (m, v) => m.selectedLayerID = v); }
    }
    public int Index1Based { get => model.Index1Based; set => SetProperty(model.Index1Based, value, model, (m, v) => m.Index1Based = v); }
    
}

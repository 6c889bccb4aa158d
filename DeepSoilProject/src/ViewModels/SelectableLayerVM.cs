using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Selectable version of <see cref="ILayer"/> used by VM/Xaml components to represent <see cref="ISoilLayer"/>, <see cref="IProfile"/> and <see cref="IProject"/>
    /// </summary>
    public partial class SelectableLayerVM : ObservableObject, ISelectableLayer
    {
        /// <inheritdoc/>
        public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        /// <summary>
        /// Set only through IsSelected, which raises change notification on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        bool isSelected;
        /// <summary>
        /// When set, this fixed text replaces both Name and NameWithIndex of the layer.
        /// </summary>
        readonly string? nameOverrideOrNull;
        [ObservableProperty()]
        public string customName = string.Empty;
        /// <summary>
        /// Dictionary to capture the motions that have been selected for each chart.
        /// </summary>
        public Dictionary<DeepSoilChartViewModel, HashSet<Guid>> previouslySelectedMotionIds = [];

        /// <summary>
        /// Holds the list of series for a given dictionary key - <see cref="IMotion"/>'s motion id. 
        /// </summary>
        public Dictionary<DeepSoilChartViewModel, Dictionary<Guid, List<ChartSeries>>> motionSeriesMap = [];

        /// <summary>
        /// Default constructor
        /// </summary>
        public SelectableLayerVM(ILayer layer, string? nameOverride = null)
        {
            this.Layer = layer;
            // Starts empty so Motion can be enumerated before any motions are assigned.
            this.Motion = [];
            this.nameOverrideOrNull = nameOverride;
        }

        /// <inheritdoc/>
        public string Name => nameOverrideOrNull ?? Layer.Name;

        /// <inheritdoc/>
        public string NameWithIndex => nameOverrideOrNull ?? Layer.NameWithIndex;

        /// <inheritdoc/>
        public Color Color { get => Layer.Color; set { if (Layer.Color != value) { Layer.Color = value; OnPropertyChanged(nameof(Color)); } } }

        /// <inheritdoc/>
        public ILayer Layer { get; }

        /// <inheritdoc/>
        public IList<IMotion> Motion { get; set; }

        /// <summary>
        /// Determines if any motions are selected in the given set of <see cref="ISelectableLayer"/>s
        /// </summary>
        public static bool AnyMotionSelected(IList<ISelectableLayer> layers)
        {
            foreach (var layer in layers)
            {
                // Motions on unselected layers are ignored, even if the motions themselves are
                // selected.
                if (layer.IsSelected)
                {
                    foreach (var motion in layer.Motion)
                    {
                        if (motion.isSelected)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}

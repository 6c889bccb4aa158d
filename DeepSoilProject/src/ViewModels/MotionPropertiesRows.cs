/*
 * Represents one grid row for a motion. The row snapshots the motion's point count, timestep,
 * Nyquist frequency and peak values as formatted strings, and holds five spectral plot option
 * toggles. Matching rows stay in step through WeakReferenceMessenger: toggling an item broadcasts
 * the row's whole option list, and every registered row whose motion appears in that list copies
 * the selection states. A suppress flag stops that copying from starting another broadcast.
 * Unsubscribe detaches the item handlers and the messenger registration when a row is discarded.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public partial class MotionPropertiesRow : ObservableObject
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// These values are copied once in the constructor; later changes to the motion do not
        /// update them.
        /// </summary>
        private int _numberOfPoints;
        private double _timestep;
        private double _nyquistFrequency;
        private double _pga;
        private double _pgv;
        private double _pgd;

        [ObservableProperty]
        private bool isSpectralOptionsDropdownOpen = false;

        public string NumberOfPoints => _numberOfPoints.ToString();
        /// <summary>
        /// "0.###" rounds to at most three decimals and drops trailing zeros, so 0.1234 becomes
        /// "0.123", 0.005 stays "0.005" and 2.0 becomes "2".
        /// </summary>
        public string Timestep => _timestep.ToString("0.###");
        public string NyquistFrequency => _nyquistFrequency.ToString("0.###");
        public string PGA => _pga.ToString("0.###");
        public string PGV => _pgv.ToString("0.###");
        public string PGD => _pgd.ToString("0.###");

        public ObservableCollection<SpectralPlotOptionItem> SpectralOptions { get; set; }

        private bool _suppressMessage = false;

        public MotionPropertiesRow(IMotion motion)
        {
            Name = motion.Name;
            _numberOfPoints = motion.numPoints;
            _timestep = motion.timeStep;
            _nyquistFrequency = motion.NyquistFrequency;
            _pga = motion.PGA;
            _pgv = motion.PGV;
            _pgd = motion.PGD;

            // Every new row gets the same five options, all unselected.
            SpectralOptions = new ObservableCollection<SpectralPlotOptionItem>
            {
                new SpectralPlotOptionItem(SpectralPlotOptions.SmoothedFAS, motion, false,false),
                new SpectralPlotOptionItem(SpectralPlotOptions.Duhamel, motion,  false, false),
                new SpectralPlotOptionItem(SpectralPlotOptions.DuhamelCorr, motion,  false, false),
                new SpectralPlotOptionItem(SpectralPlotOptions.Newmark, motion,  false, false),
                new SpectralPlotOptionItem(SpectralPlotOptions.NewmarkCorr, motion,  false, false),
            };

            // Subscribe to property changes in each item
            foreach (var option in SpectralOptions)
            {
                // Each item's change event feeds OptionItem_PropertyChanged, which broadcasts this
                // row's selection states.
                option.PropertyChanged += OptionItem_PropertyChanged;
            }

            // Listen for global broadcast from other rows
            WeakReferenceMessenger.Default.Register<SpectralPlotOptionChangedMessage>(this, (r, msg) =>
            {
                var source = msg.Value;
                // A broadcast is relevant only if one of its items references this row's motion.
                // That includes the row that sent it.
                var sourceRow = source.FirstOrDefault(i => i._motion == motion);
                if (sourceRow == null) return; // not mine

                // The flag is raised while selections are copied, so setting IsSelected here does
                // not trigger another broadcast and cause an endless loop.
                _suppressMessage = true;

                foreach (var opt in SpectralOptions)
                {
                    // First throws if the broadcast list lacks an option this row has. Rows built
                    // by the constructor all share the same five options.
                    var match = source.First(l => l.Option == opt.Option);
                    // A value is assigned only when it differs, which avoids needless change
                    // notifications.
                    if (opt.IsSelected != match.IsSelected)
                        opt.IsSelected = match.IsSelected;
                }

                _suppressMessage = false;
            });
        }

        /// <summary>
        /// The passed items are the old row's objects, so both rows share them; this row subscribes
        /// its own change handler to them.
        /// </summary>
        public void UpdateSpectralOptions(IList<SpectralPlotOptionItem> spectralPlotOptionItems)
        {
            //Unsubscribe first at first
            foreach (var option in SpectralOptions)
            {
                // Handlers are removed from the old items before they are replaced, so those items
                // stop calling into this row.
                option.PropertyChanged -= OptionItem_PropertyChanged;
            }

            // The collection is new, but the items are the same objects passed in, so selection
            // changes on them are seen by anything else holding them.
            SpectralOptions = new ObservableCollection<SpectralPlotOptionItem>(spectralPlotOptionItems);

            foreach (var option in SpectralOptions)
            {
                option.PropertyChanged += OptionItem_PropertyChanged;
            }
        }

        /// <summary>
        /// Call this before dropping the row. Otherwise its handlers stay attached to option items
        /// that may be shared, and its messenger registration stays active.
        /// </summary>
        public void Unsubscribe()
        {
            // Unsubscribe from all current option items
            foreach (var option in SpectralOptions)
            {
                option.PropertyChanged -= OptionItem_PropertyChanged;
            }

            // Unregister from global messenger
            WeakReferenceMessenger.Default.Unregister<SpectralPlotOptionChangedMessage>(this);
        }

        private void OptionItem_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes are broadcast, and not while a received broadcast is being
            // applied.
            if (e.PropertyName == nameof(SpectralPlotOptionItem.IsSelected) && !_suppressMessage)
            {
                // Broadcast when any option item toggles
                WeakReferenceMessenger.Default.Send(
                    new SpectralPlotOptionChangedMessage(SpectralOptions)
                );
            }
        }
    }
}

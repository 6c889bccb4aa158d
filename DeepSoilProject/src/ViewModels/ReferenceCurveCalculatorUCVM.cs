/*
 * Edits a soil layer's reference curve by choosing a soil type and curve model, then showing a
 * grid that generates the curve's parameters and a grid of points. The constructor starts a
 * working curve from the factory default, fills it from the layer's curve, and subscribes to
 * changes on that curve and the layer. Those changes rebuild the points grid. Switching soil type
 * remembers the last model picked for each type and swaps the typed user-defined table in and out.
 * Callers read results through GetCurveData and GetDynamicsData. Unsubscribe must be called to
 * detach the handlers that Subscribe attaches.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using Newtonsoft.Json;
using LORRAVIA.CommonCode;
using QuasaLia;
using Dallatix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class ReferenceCurveCalculatorUCVM : ObservableObject, ISoilDynamicsProvider
    {
        private ISoilLayer soilLayer { get; }
        private IProvideUnits unitProvider { get; }
        private DefaultFactory defaultFactory { get; }
        /// <summary>
        /// Public and mutable; DataGridMinWidth reports whatever value it holds when it is read.
        /// </summary>
        public static double DATA_GRID_WIDTH = 260;
        /// <summary>
        /// Assigned once, in the constructor; it is the curve that the grids, the handlers and
        /// GetCurveData all share.
        /// </summary>
        private ReferenceCurveVM? ReferenceCurveVM;

        public ReferenceCurveCalculatorUCVM(ISoilLayer soilLayer, DefaultFactory defaultFactory, IProvideUnits unitProvider)
        {
            this.soilLayer = soilLayer;
            this.unitProvider = unitProvider;
            this.defaultFactory = defaultFactory;

            // The soil type handler reads this dictionary with the indexer, which throws
            // KeyNotFoundException for a type that has no key, so each listed type starts with a
            // null entry.
            lastSelectedCurveModel = new()
            {
                { eSoilType.Clay, null },
                { eSoilType.Sand, null },
                { eSoilType.UserDefined, null }
            };

            ReferenceCurveVM = new ReferenceCurveVM(defaultFactory.GetDefault<ReferenceCurve>());
            ReferenceCurveVM.CopyProperties(soilLayer.ReferenceCurve);

            // A model of None means no profile is chosen. Writing the backing fields skips the
            // generated change handlers, so the constructor raises notifications by hand.
            selectedCurveProfile = ReferenceCurveVM.CurveModel != eCurveModel.None ? ReferenceCurveVM.CurveModel : null;
            selectedSoilType = ReferenceCurveVM.SoilType;
            // For a user-defined curve the row count is the number of stored points, with a
            // minimum of 1: 0 points gives 1 row and 12 points give 12 rows.
            userDefinedRow = ReferenceCurveVM.SoilType == eSoilType.UserDefined ? Math.Max(ReferenceCurveVM.curveDynamics.Count, 1) : 1;
            // A single blank record; it becomes the curve's points if the user switches to
            // UserDefined before any typed table has been saved.
            UserDynamicsData = [
                new SoilDynamicsRecord()
                ];

            OnPropertyChanged(nameof(SelectedCurveProfile));
            OnPropertyChanged(nameof(SelectedSoilType));

            // Subscribing comes before the rebuilds. The curve handler ignores curveDynamics, so
            // the points written by RebuildSoilDynamicsGrid do not trigger another rebuild.
            Subscribe();
            RebuildDataGrids();
            RebuildSoilDynamicsGrid();
            ReferenceCurveProfiles = GenerateReferenceCurveList(soilLayer, SelectedSoilType);
            SoilTypes = Enum.GetValues(typeof(eSoilType)).Cast<eSoilType>().ToList();
        }

        public bool UseReferenceCurve { get => SelectedSoilType != eSoilType.UserDefined; }

        public bool DataGridVisible
        {
            get { return ReferenceCurveVM?.IsVisible == true && UseReferenceCurve; }
        }

        public double DataGridMinWidth
        {
            get { return DATA_GRID_WIDTH; }
        }

        private void RebuildDataGrids()
        {
            if (ReferenceCurveVM is not null)
            {
                var editor = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(ReferenceCurveVM)).Response;

                // With no profile selected the model is reset to None, so the generating grid is
                // not built from a model the user did not choose.
                if (SelectedCurveProfile is null) ReferenceCurveVM.CurveModel = eCurveModel.None;

                ReferenceCurveGridVM = new GeneratingDataGridUCVM(ReferenceCurveVM, editor);
            }
        }

        /// <summary>
        /// The points grid: the table typed for a user-defined curve, otherwise the points
        /// calculated from the reference curve for the layer's stress and modulus.
        /// </summary>
        private void RebuildSoilDynamicsGrid()
        {
            if (ReferenceCurveVM is not null)
            {
                DynamicsDataGridVM = new SoilDynamicsDataVM(ReferenceCurveVM, soilLayer, unitProvider, checkUserDefined: true);
                // Calculated points are kept on the curve, as fitting and saving read them from it.
                if (ReferenceCurveVM.SoilType != eSoilType.UserDefined) ReferenceCurveVM.curveDynamics = DynamicsDataGridVM.GetDynamicsData();
                // UserDefinedDataValid depends on the new grid's Validate result, so it is
                // announced after the grid is replaced.
                OnPropertyChanged(nameof(UserDefinedDataValid));
            }
        }

        /// <summary>
        /// Returns the working curve itself, including any edits made here; the new default curve
        /// is only the fallback when that field is null.
        /// </summary>
        public IReferenceCurve GetCurveData()
        {
            if (ReferenceCurveVM is not null)
            {
                return ReferenceCurveVM;
            }
            else
            {
                return new ReferenceCurveVM(defaultFactory.GetDefault<ReferenceCurve>());
            }
        }

        /// <summary>
        /// Reads the points grid's current rows; before any grid exists it returns an empty list.
        /// </summary>
        public IList<ISoilDynamics> GetDynamicsData()
        {
            if (DynamicsDataGridVM is not null)
            {
                return DynamicsDataGridVM.GetDynamicsData();
            }
            else
            {
                return new List<ISoilDynamics>();
            }
        }

        private void ReferenceCurve_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // RebuildSoilDynamicsGrid writes curveDynamics itself, so reacting to that change
            // would rebuild again on every rebuild.
            if (e.PropertyName is "curveDynamics")
            {
                return;
            }
            else
            {
                RebuildSoilDynamicsGrid();
            }

        }
        private void SoilLayer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only the layer's stress, shear modulus and shear wave velocity feed the calculated
            // points; every other layer change is ignored.
            if (e.PropertyName == nameof(ISoilLayer.ReferenceCurve))
            {
                return;
            }

            if (e.PropertyName == nameof(ISoilLayer.EffectiveVerticalStress)
                || e.PropertyName == nameof(ISoilLayer.ShearModulus)
                || e.PropertyName == nameof(ISoilLayer.ShearWaveVelocity))
            {
                RebuildSoilDynamicsGrid();
            }
        }

        /// <summary>
        /// With automatic generation and randomization both on, only Darendeli_2001 is offered.
        /// Otherwise Sand gets 11 models, any other non-user type gets 7, and UserDefined gets
        /// none. UserDefined returns before the settings are requested.
        /// </summary>
        public static IList<eCurveModel> GenerateReferenceCurveList(ISoilLayer soilLayer, eSoilType soilType)
        {
            List<eCurveModel> ProfileNames = new();
            if (soilType == eSoilType.UserDefined) return ProfileNames;

            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            if (settings.automaticProfileGeneration)
            {
                if (settings.profileGenerationSettings?.DynamicCurveRandomization == true)
                {
                    ProfileNames.Add(eCurveModel.Darendeli_2001);
                    return ProfileNames;
                }
            }

            ProfileNames.Add(eCurveModel.Amir_Faryar_2016);
            ProfileNames.Add(eCurveModel.Andrus_2003);
            ProfileNames.Add(eCurveModel.Darendeli_2001);
            ProfileNames.Add(eCurveModel.Vucetic_Dobry_1991);

            if (soilType == eSoilType.Sand)
            {
                ProfileNames.Add(eCurveModel.Menq_2003);
                ProfileNames.Add(eCurveModel.Roblee_Chiou_2004);

                ProfileNames.Add(eCurveModel.Rollins_2020);

                ProfileNames.Add(eCurveModel.Seed_Idriss_Upper_Limit);
                ProfileNames.Add(eCurveModel.Seed_Idriss_Mean);
                ProfileNames.Add(eCurveModel.Seed_Idriss_Lower_Limit);
            }
            else
            {
                ProfileNames.Add(eCurveModel.Roblee_Chiou_2004);
                ProfileNames.Add(eCurveModel.Alemu_2025);
            }
            ProfileNames.Add(eCurveModel.Zhang_2005);
            return ProfileNames;
        }

        public IList<eCurveModel> ReferenceCurveProfiles { get; set; }

        public IList<eSoilType> SoilTypes { get; set; }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PlasticityIndexVisible))]
        [NotifyPropertyChangedFor(nameof(UseReferenceCurve))]
        [NotifyPropertyChangedFor(nameof(DataGridVisible))]
        [NotifyPropertyChangedFor(nameof(IsUserDefined))]
        private eSoilType selectedSoilType;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(UsePlasticityIndex))]
        [NotifyPropertyChangedFor(nameof(DataGridVisible))]
        public eCurveModel? selectedCurveProfile;
        // Stores the last selected profile for each soil type, so that we can restore it when the user switches back to that soil type
        private Dictionary<eSoilType, eCurveModel?> lastSelectedCurveModel;

        
        /// <summary>
        /// Order matters: the outgoing type's profile is saved first. When leaving UserDefined, the
        /// typed rows are taken from the grid before it is rebuilt with calculated points. When
        /// entering UserDefined, the saved table is put back on the curve.
        /// </summary>
        partial void OnSelectedSoilTypeChanged(eSoilType oldValue, eSoilType newValue)
        {
            if (ReferenceCurveVM is null) return;

            lastSelectedCurveModel[oldValue] = SelectedCurveProfile;

            if (oldValue == eSoilType.UserDefined)
            {
                UserDynamicsData = GetDynamicsData();
            }
            else if (newValue == eSoilType.UserDefined)
            {
                ReferenceCurveVM.curveDynamics = UserDynamicsData;
            }

            ReferenceCurveProfiles = GenerateReferenceCurveList(soilLayer, newValue);
            ReferenceCurveVM.SoilType = newValue;
            // Example: Sand with Darendeli_2001, then Clay with nothing chosen yet, gives null,
            // and the model is reset to None; returning to Sand restores Darendeli_2001.
            SelectedCurveProfile = lastSelectedCurveModel[newValue];
            // The property setter rebuilds only when the profile value actually changes, so this
            // call covers switches where it stays the same, for example null to null.
            RebuildDataGrids();

            OnPropertyChanged(nameof(ReferenceCurveProfiles));
        }

        partial void OnSelectedCurveProfileChanged(eCurveModel? value)
        {
            if (ReferenceCurveVM is null) return;

            if (value is not null)
            {
                // A null profile leaves the model untouched here; RebuildDataGrids then sets it to
                // None.
                ReferenceCurveVM.CurveModel = value.Value;
            }
            RebuildDataGrids();
        }

        [ObservableProperty] private GeneratingDataGridUCVM? referenceCurveGridVM;

        [ObservableProperty] private SoilDynamicsDataVM? dynamicsDataGridVM;

        public bool PlasticityIndexVisible
        {
            get { return SelectedSoilType == eSoilType.Clay; }
        }


        public bool UsePlasticityIndex
        {
            get { return SelectedCurveProfile is eCurveModel.Alemu_2025
                or eCurveModel.Darendeli_2001
                or eCurveModel.Vucetic_Dobry_1991; }
        }

        public int PlasticityIndex
        {
            get
            {
                // Reads 0 when there is no working curve. The setter writes only a different value
                // and raises no notification for this property.
                return (int)(ReferenceCurveVM?.PI ?? 0);
            }
            set
            {
                if (ReferenceCurveVM is not null && ReferenceCurveVM.PI != value)
                {
                    ReferenceCurveVM.PI = value;
                }
            }
        }

        public bool IsUserDefined { get => SelectedSoilType == eSoilType.UserDefined; }

        public bool UserDefinedDataValid
        {
            // This is false for any type other than UserDefined, whatever the grid holds.
            get { return SelectedSoilType == eSoilType.UserDefined && DynamicsDataGridVM is not null && DynamicsDataGridVM.Validate(); }
        }

        [ObservableProperty] int userDefinedRow;
        /// <summary>
        /// Keeps the typed user-defined table while another soil type is selected.
        /// </summary>
        IList<ISoilDynamics> UserDynamicsData;

        /// <summary>
        /// This runs before the new count is stored, and the grid gains or loses the difference:
        /// changing 3 to 5 adds 2 rows, and 5 to 2 deletes 3.
        /// </summary>
        partial void OnUserDefinedRowChanging(int oldValue, int newValue)
        {
            if (!IsUserDefined || DynamicsDataGridVM is null) return;

            int rowDiff = Math.Abs(newValue - oldValue);

            if (newValue > oldValue)
            {
                DynamicsDataGridVM.AddRow(rowDiff);
            }
            if (oldValue > newValue)
            {
                DynamicsDataGridVM.DeleteRow(rowDiff);
            }

        }

        /// <summary>
        /// Recomputes the edited row's Strength from its strain, G/Gmax and damping and the layer's
        /// shear modulus. It then puts every row back on the curve, and the curve handler ignores
        /// that write. An out-of-range index or a non-user type skips the update but still raises
        /// both notifications.
        /// </summary>
        public void DynamicsGridChanged(int rowIndex)
        {
            if (DynamicsDataGridVM is not null && IsUserDefined)
            {
                if (DynamicsDataGridVM.DynamicsSource?.Count > rowIndex && rowIndex >= 0)
                {
                    var dynamic = DynamicsDataGridVM.DynamicsSource[rowIndex];
                    dynamic.Strength = CurveModelVM.GetShearStrength(dynamic.Strain, dynamic.Ggmax, dynamic.Damping, soilLayer.ShearModulus);

                    if (ReferenceCurveVM is not null)
                    {
                        ReferenceCurveVM.curveDynamics = GetDynamicsData();
                    }
                }
            }

            OnPropertyChanged(nameof(DynamicsDataGridVM));
            OnPropertyChanged(nameof(UserDefinedDataValid));
        }

        /// <summary>
        /// The constructor calls this. Each call adds the handlers again, and the layer handler is
        /// attached only when the layer is a SoilLayerVM.
        /// </summary>
        public void Subscribe()
        {
            if (ReferenceCurveVM is not null)
                ReferenceCurveVM.PropertyChanged += ReferenceCurve_PropertyChanged;

            if (soilLayer is SoilLayerVM soilLayerVM)
            {
                soilLayerVM.PropertyChanged += SoilLayer_PropertyChanged;
            }
        }

        /// <summary>
        /// The layer's event keeps a reference to this object until the handler is removed here.
        /// </summary>
        public void Unsubscribe()
        {
            if (ReferenceCurveVM is not null)
                ReferenceCurveVM.PropertyChanged -= ReferenceCurve_PropertyChanged;

            if (soilLayer is SoilLayerVM soilLayerVM)
            {
                soilLayerVM.PropertyChanged -= SoilLayer_PropertyChanged;
            }
        }
    }
}

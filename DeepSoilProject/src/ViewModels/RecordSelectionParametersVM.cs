/*
 * Exposes a SelectionParams object for editing in a property view. Each property reads its value
 * from the wrapped model and writes back through CommunityToolkit's SetProperty overload, which
 * changes the model and raises PropertyChanged only when the value differs. buildTree picks which
 * of these properties become nodes in the QuasaLia tree.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using QuasaLia;
using SelectionParams = DeepSoilProject.RecordSelection.SelectionParams;

namespace DeepSoilProject.ViewModels
{
    public class RecordSelectionParametersVM : ObservableObject, IQuasaLia {
        /// <summary>
        /// Keeps a reference to the passed object, so edits here change the caller's instance.
        /// Database is copied once at this point.
        /// </summary>
        public RecordSelectionParametersVM(SelectionParams selectionParameters) {
            this.model = selectionParameters;
            this.Database = selectionParameters.Database;
        }

        private SelectionParams model { get; }
        /// <summary>
        /// This is independent after construction: setting it leaves model.Database unchanged and
        /// raises no change notification.
        /// </summary>
        public eGroundMotionDatabase Database { get; set; }
        /// <summary>
        /// Returns the same instance the setters write into, so it already reflects every edit.
        /// </summary>
        public SelectionParams GetSelectionParams() {
            return model;
        }
        /// <summary>
        /// Assigning a value equal to the current one does nothing. For example, setting NGm from
        /// 10 to 10 skips both the model write and the notification.
        /// </summary>
        [DisplayProperty("Number of ground motions")]
        public int NGm { get => model.NGm; set => SetProperty(model.NGm, value, model, (m, v) => m.NGm = v); }

        [DisplayProperty("Damping ratio of response spectra calculation")]
        public double Damping { get => model.Damping; set => SetProperty(model.Damping, value, model, (m, v) => m.Damping = v); }
        /// <summary>
        /// Has no DisplayProperty label and no tree node, though it can still be set in code.
        /// </summary>
        public double MaxScale { get => model.MaxScale; set => SetProperty(model.MaxScale, value, model, (m, v) => m.MaxScale = v); }
        [DisplayProperty("Tolerance (%)")]
        public double TolPercent { get => model.TolPercent; set => SetProperty(model.TolPercent, value, model, (m, v) => m.TolPercent = v); }
        /// <summary>
        /// The WMean, WStd and WSkew values pass through to the model in the same way as the
        /// labelled properties.
        /// </summary>
        public double WMean { get => model.WMean; set => SetProperty(model.WMean, value, model, (m, v) => m.WMean = v); }
        public double WStd { get => model.WStd; set => SetProperty(model.WStd, value, model, (m, v) => m.WStd = v); }
        public double WSkew { get => model.WSkew; set => SetProperty(model.WSkew, value, model, (m, v) => m.WSkew = v); }
        public int NLoop { get => model.NLoop; set => SetProperty(model.NLoop, value, model, (m, v) => m.NLoop = v); }
        public int NTrials { get => model.NTrials; set => SetProperty(model.NTrials, value, model, (m, v) => m.NTrials = v); }
        [DisplayProperty("Amplitude Scaling of selected ground motions")]
        public bool IsScaled { get => model.IsScaled; set => SetProperty(model.IsScaled, value, model, (m, v) => m.IsScaled = v); }

        public bool SkipOpt { get => model.SkipOpt; set => SetProperty(model.SkipOpt, value, model, (m, v) => m.SkipOpt = v); }
        [DisplayProperty("Maximum candidates")]
        public int MaxCandidates { get => model.MaxCandidates; set => SetProperty(model.MaxCandidates, value, model, (m, v) => m.MaxCandidates = v); }
        public int PsaBatchSize { get => model.PsaBatchSize; set => SetProperty(model.PsaBatchSize, value, model, (m, v) => m.PsaBatchSize = v); }
        public int PsaPostLimit { get => model.PsaPostLimit; set => SetProperty(model.PsaPostLimit, value, model, (m, v) => m.PsaPostLimit = v); }

        [DisplayProperty("Logarithmic standard deviation of spectral accelerations (σ_ln(Sa))")]
        public double DefaultSigmaLn { get => model.DefaultSigmaLn; set => SetProperty(model.DefaultSigmaLn, value, model, (m, v) => m.DefaultSigmaLn = v); }
        /// <summary>
        /// Adds only these six properties, as root nodes in this order. The other wrapped
        /// properties get no node in the tree.
        /// </summary>
        public IQuasaLiaTree buildTree() {
            var tree = new QuasaLiaTree(this);
            tree.AddNodeToRoot(nameof(NGm));
            tree.AddNodeToRoot(nameof(Damping));
            tree.AddNodeToRoot(nameof(TolPercent));
            tree.AddNodeToRoot(nameof(IsScaled));
            tree.AddNodeToRoot(nameof(MaxCandidates));
            tree.AddNodeToRoot(nameof(DefaultSigmaLn));
            return tree;
        }
    }
}

/*
 * Lets one pair of X and Y axis editors drive the axes of several chart panes. After
 * UpdateAxisOptionsList supplies the pane axes, each property change raised by an editor is copied
 * by reflection onto every pane axis of the same direction. ApplyToFocusedPaneOnly turns this
 * copying off. When the lists are supplied, the first pane's Interlaced and GridLinesVisible flags
 * and its title font are copied into the editors, with copying suppressed so those writes are not
 * pushed back out to all panes.
 */
using LORRAVIA.Charting;

using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DeepSoilProject.ViewModels {
    public class MultipaneChartOptionsViewModel : XYChartOptionsViewModel {
        [Browsable(false)]
        public int FocusedPaneIndex { get; set; } = -1;


        /// <summary>
        /// These lists stay empty until UpdateAxisOptionsList runs, and while they are empty no
        /// changes are copied.
        /// </summary>
        private IList<IAxisOptions> xAxisOptionsList { get; set; } = new List<IAxisOptions>();
        private IList<IAxisOptions> yAxisOptionsList { get; set; } = new List<IAxisOptions>();

        public MultipaneChartOptionsViewModel(XYChartOptions model) : base(model) {
            // The handlers are attached only when the editor's options object is an
            // AxisOptionsViewModel. For any other type, edits are never copied to the panes.
            if (XAxisVM.axisOptions is AxisOptionsViewModel xAxisOptionsViewModel) {
                xAxisOptionsViewModel.PropertyChanged += XAxisOptionsChanged_UpdateOptionsList;
            }

            if (YAxisVM.axisOptions is AxisOptionsViewModel yAxisOptionsViewModel) {
                yAxisOptionsViewModel.PropertyChanged += YAxisOptionsChanged_UpdateOptionsList;
            }
        }

        /// <summary>
        /// This is set only inside UpdateAxisOptionsList while the editors are being loaded from
        /// the first pane.
        /// </summary>
        private bool _suppressAxisOptionsFanOut;

        private void XAxisOptionsChanged_UpdateOptionsList(object sender, PropertyChangedEventArgs e) {
            if (_suppressAxisOptionsFanOut || ApplyToFocusedPaneOnly) return;
            // A null property name is skipped, so a notification that everything changed copies
            // nothing.
            if (!xAxisOptionsList.Any() || e.PropertyName == null) return;
            // The name is looked up on the IAxisOptions interface. A property the interface does
            // not declare gives null and is ignored.
            var pi = typeof(IAxisOptions).GetProperty(e.PropertyName);

            if (pi != null) {
                // The editor's current value is read once and the same value is assigned to every
                // pane axis.
                var value = pi.GetValue(XAxisVM.axisOptions);

                foreach (var axis in xAxisOptionsList) {
                    pi.SetValue(axis, value);
                }
            }
        }

        private void YAxisOptionsChanged_UpdateOptionsList(object sender, PropertyChangedEventArgs e) {
            // This mirrors the X handler, using the Y editor and the Y pane list.
            if (_suppressAxisOptionsFanOut || ApplyToFocusedPaneOnly) return;
            if (!yAxisOptionsList.Any() || e.PropertyName == null) return;
            var pi = typeof(IAxisOptions).GetProperty(e.PropertyName);

            if (pi != null) {
                var value = pi.GetValue(YAxisVM.axisOptions);

                foreach (var axis in yAxisOptionsList) {
                    pi.SetValue(axis, value);
                }
            }
        }

        [Browsable(false)]
        public bool ApplyToFocusedPaneOnly { get; set; }

        public void UpdateAxisOptionsList(IList<IAxisOptions> xAxisOptionsList, IList<IAxisOptions> yAxisOptionsList) {
            // The lists are copied, so later changes to the caller's lists do not change which
            // axes receive edits.
            this.xAxisOptionsList = xAxisOptionsList.ToList();
            this.yAxisOptionsList = yAxisOptionsList.ToList();

            // Copying into the editors raises their PropertyChanged events. Without this flag, the
            // handlers would push the first pane's values straight back onto every pane.
            _suppressAxisOptionsFanOut = true;
            try {
                // FirstOrDefault on an empty list gives null, which makes both copy helpers return
                // without changes.
                CopyAllPanesAxisBooleans(this.xAxisOptionsList.FirstOrDefault(), XAxisVM.axisOptions);
                CopyAllPanesAxisBooleans(this.yAxisOptionsList.FirstOrDefault(), YAxisVM.axisOptions);

                CopyTitleFont(this.xAxisOptionsList.FirstOrDefault(), XAxisVM.axisOptions);
                CopyTitleFont(this.yAxisOptionsList.FirstOrDefault(), YAxisVM.axisOptions);
            } finally {
                // Resetting in finally means copying stays enabled even if one of the copies
                // throws.
                _suppressAxisOptionsFanOut = false;
            }
        }

        /// <summary>
        /// Copies TitleFont properties from the source IAxisOptions
        /// onto the target so both share the same title font.
        /// No-op when <paramref name="source"/>, <paramref name="target"/>, or
        /// either TitleFont are null, or when source is the same object as target.
        /// Never touches Title, TickLabelFont, axis range, or unit settings.
        /// </summary>
        private static void CopyTitleFont(IAxisOptions source, IAxisOptions target) {
            if (source?.TitleFont == null || target?.TitleFont == null) return;
            if (ReferenceEquals(source, target)) return;
            var s = source.TitleFont;
            // The target's existing font object is changed in place rather than replaced.
            var t = target.TitleFont;
            t.Italic = s.Italic;
            t.Bold = s.Bold;
            t.Underlined = s.Underlined;
            t.FontSize = s.FontSize;
            // A blank source font name leaves the target's font name unchanged.
            if (!string.IsNullOrWhiteSpace(s.FontName)) t.FontName = s.FontName;
        }

        /// <summary>
        /// Copies the Interlaced and GridLinesVisible axis booleans from the
        /// source onto the target.
        /// </summary>
        private static void CopyAllPanesAxisBooleans(IAxisOptions source, IAxisOptions target) {
            // Each name is resolved on IAxisOptions by reflection. A name that is not found, or
            // that lacks a getter or setter, is skipped rather than throwing.
            var props = new[] { "Interlaced", "GridLinesVisible" };
            if (source == null || target == null) return;
            if (ReferenceEquals(source, target)) return;
            foreach (var name in props) {
                var pi = typeof(IAxisOptions).GetProperty(name);
                if (pi == null || pi.GetMethod == null || pi.SetMethod == null) continue;
                pi.SetValue(target, pi.GetValue(source));
            }
        }
    }
}

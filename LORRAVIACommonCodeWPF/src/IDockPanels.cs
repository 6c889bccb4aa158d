/*
 * Gives callers the DevExpress dock layout manager and its document group.
 */
using DevExpress.Xpf.Docking;

namespace LORRAVIA.CommonCode_WPF {
    public interface IDockPanels {
        DockLayoutManager GetDockLayoutManager();
        DocumentGroup GetDocumentGroup();
    }
}

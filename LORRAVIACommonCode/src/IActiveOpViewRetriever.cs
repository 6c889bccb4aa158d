/*
 * Exposes the active document view and the operation manager, both read-only.
 */
namespace LORRAVIA.CommonCode
{
    public interface IActiveOpViewRetriever
    {
        IDocumentViewModel ActiveDocumentView { get; }
        IOperationManager OperationManager { get; }
    }
}

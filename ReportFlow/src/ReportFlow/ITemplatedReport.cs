/*
 * Declares template loading, either with no argument or from a given path.
 */
namespace ReportFlow;

public interface ITemplatedReport
{
    public void LoadTemplate();
    public void LoadTemplate(string path);
}

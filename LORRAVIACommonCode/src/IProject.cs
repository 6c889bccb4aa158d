/*
 * Describes a project by one read-only title, its only member.
 */
namespace LORRAVIA.CommonCode
{
    public interface IProject
    {
        string Title { get; }
    }
}

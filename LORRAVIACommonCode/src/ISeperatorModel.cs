namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Marks a menu or ribbon item that is drawn as a separator.
    /// </summary>
    public interface ISeperatorModel
    {
    }
}

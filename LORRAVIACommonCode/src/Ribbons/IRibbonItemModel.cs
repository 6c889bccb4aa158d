namespace LORRAVIA.CommonCode.Ribbons;

/// <summary>
/// Marks an item shown as a ribbon button, so template selectors can pick its layout.
/// </summary>
public interface IRibbonItemModel
{
}

/*
 * Adds a string ID parameter to a UI command model. Neither constructor sets the base display
 * properties.
 */
namespace LORRAVIA.CommonCode;

public class UICommandModelWithID : UICommandModel
{
    public string IDParam { get; set; }

    public UICommandModelWithID()
    {
        IDParam = string.Empty;
    }

    public UICommandModelWithID(string id)
    {
        IDParam = id;
    }
}

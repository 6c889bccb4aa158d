/*
 * Objects that can produce an IQuasaLiaTree, the structure QuasaLiaValidator walks.
 */
namespace QuasaLia;

public interface IQuasaLia
{
    #region Latest_Visibility_Code_Start

    IQuasaLiaTree buildTree();
        
    #endregion Latest_Visibility_Code_End
}

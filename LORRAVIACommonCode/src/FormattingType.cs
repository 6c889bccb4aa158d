/*
 * Two values, Background and Font, name where formatting applies.
 */
namespace LORRAVIA.CommonCode
{
    public enum FormattingType
    {
        Background,
        Font        
    }
}

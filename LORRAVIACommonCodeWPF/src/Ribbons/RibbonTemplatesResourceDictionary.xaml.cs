/*
 * Adds nothing to ResourceDictionary and only provides a distinct named type.
 */
using System.Windows;

namespace Ribbons
{
    public class RibbonTemplatesResourceDictionary : ResourceDictionary
    {
        public RibbonTemplatesResourceDictionary()
        {
        }
    }
}

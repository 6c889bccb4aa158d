/*
 * A named item with a string ID and a System.Drawing colour, all settable.
 */
using System.Drawing;

namespace QuasaLia;
public interface IPropertyData
{
    public string Name { get; set; }
    public string ID { get; set; }
        
    public Color Color { get; set; }

}

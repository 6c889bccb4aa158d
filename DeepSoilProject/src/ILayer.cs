using System;
using System.ComponentModel;
using System.Drawing;

namespace DeepSoilProject
{
    /// <summary>
    /// Members shared by every layer in the profile, both soil and bedrock.
    /// </summary>
    public interface ILayer
    {

        /// <summary>
        /// Numbering starts at 1, so the top layer is 1, not 0.
        /// </summary>
        int Index1Based { get; set; }
        /// <summary>
        /// Has no setter, so it stays fixed while Index1Based can be reassigned.
        /// </summary>
        Guid ID { get; }    // Identification No.

        string Name { get; set; }
        string NameWithIndex { get; }

        Color Color { get; set; }


        double Thickness { get; set; }
        bool canRemove { get; }
        string Title { get; }

        /// <summary>
        /// bool for checking if the layer is selected
        /// </summary>
        bool IsSelected { get; set; }


        /// <summary>
        /// Output contain motion metrics at the current layer
        /// </summary>
        ILayerOutput output { get; }

        /// <summary>
        /// Declared here so listeners can subscribe through the interface alone.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}

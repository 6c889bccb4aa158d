/*
 * Holds a motion's name, file name, folder, selection flag and color; none of it is
 * protobuf-serialized.
 */
using System.Drawing;

namespace DeepSoilFile
{
    public class Motion
    {

        public string Name{ get; set; }
        public string FileName { get; set; }
        public bool isSelected { get; set; }
        public Color Color { get; set; }

        public string Folder { get; set; }

        public Motion() { }

    }


}

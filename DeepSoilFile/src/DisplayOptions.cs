/*
 * Groups display settings for protobuf saving. Color values go through ColorSurrogate, so
 * ProtoHelpers must be initialized before serializing. DocumentViewDisplayOptions has no members.
 */
using ProtoBuf;
using System.Drawing;

namespace DeepSoilFile
{
    [ProtoContract]
    public class DisplayOptions
    {
        /// <summary>
        /// Gives a new instance non-null chart options.
        /// </summary>
        public DisplayOptions()
        {
            defaultChartDisplayOptions = new ChartDefaultDisplayOptions();
        }

        [ProtoMember(1)]
        public ChartDefaultDisplayOptions defaultChartDisplayOptions { get; set; }
    }

    [ProtoContract]
    public class ChartDefaultDisplayOptions
    {
        public ChartDefaultDisplayOptions() { }

        [ProtoMember(1)]
        public Color DefaultSeriesColor { get; set; }
    }

    [ProtoContract]
    public class DocumentViewDisplayOptions
    {
        public DocumentViewDisplayOptions() { }
    }
}

/*
 * Describes a soil profile: its name, soil layers, bedrock layer, output depths and site
 * coordinates, all protobuf-serialized. CopyProperties builds a deep copy, and both the copy
 * constructor and Clone go through it.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilFile
{
    [ProtoContract]
    public class Profile
    {
        public Profile() { }

        public Profile(string name) => Name = name;

        public Profile(Profile other)
        {
            CopyProperties(other);
        }

        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public IList<SoilLayer> soilLayers { get; set; }

        /// <summary>
        /// bedrockLayer and outputDepths start non-null, but soilLayers has no initializer and
        /// stays null after either the parameterless or the name constructor.
        /// </summary>
        [ProtoMember(3)]
        public BedrockLayer bedrockLayer { get; set; } = new BedrockLayer();

        [ProtoMember(4)]
        public IList<double> outputDepths { get; set; } = new List<double>();

        // Site coordinate
        [ProtoMember(5)]
        public double Latitude { get; set; }

        [ProtoMember(6)]
        public double Longitude { get; set; }

        [ProtoMember(7)]
        public double Easting { get; set; }

        [ProtoMember(8)]
        public double Northing { get; set; }

        [ProtoMember(9)]
        public double Elevation { get; set; }


        /// <summary>
        /// Copies lists and layers rather than sharing them. outputDepths becomes a new list, each
        /// soil layer goes through the SoilLayer copy constructor, null entries stay null, and a
        /// null source list becomes an empty one. For example, layers [A, null] copy to [copy of A,
        /// null].
        /// </summary>
        public void CopyProperties(Profile other)
        {
            Name = other.Name;
            Latitude = other.Latitude;
            Longitude = other.Longitude;
            Easting = other.Easting;
            Northing = other.Northing;
            Elevation = other.Elevation;
            bedrockLayer = new BedrockLayer(other.bedrockLayer);
            outputDepths = other.outputDepths != null ? other.outputDepths.ToList() : new List<double>();
            if (other.soilLayers != null)
            {
                var layersCopy = new List<SoilLayer>(other.soilLayers.Count);
                foreach (var layer in other.soilLayers)
                {
                    layersCopy.Add(layer != null ? new SoilLayer(layer) : null);
                }
                soilLayers = layersCopy;
            }
            else
            {
                soilLayers = new List<SoilLayer>();
            }
        }

        public Profile Clone() => new Profile(this);
    }
}

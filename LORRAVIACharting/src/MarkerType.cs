/*
 * Defines named marker types as shared static instances and enumerates all eleven of them in a
 * fixed order.
 */
using System.Collections.Generic;

namespace LORRAVIA.Charting
{
	public class MarkerType : IMarkerType
	{
        public MarkerType(string name) { Name = name; }
        public string Name { get; set; }

		/// <summary>
		/// Instance shortcut to the static List; each access starts a fresh iterator over the same
		/// eleven shared instances.
		/// </summary>
		public IEnumerable<MarkerType> allMarkerList { get { return List(); } } 
        public static IEnumerable<MarkerType> List()
        {
			yield return Simple;
			yield return Cross;
			yield return Polygon;
			yield return Ring;
			yield return Square;
			yield return Star;
			yield return Triangle;
			yield return InvertedTriangle;
			yield return Diamond;
			yield return Plus;
			yield return Pentagon;
        }

        /// <summary>
        /// These fields are public and not readonly, so reassigning one changes what List yields.
        /// Equals is not overridden, so new MarkerType("Star") does not equal Star.
        /// </summary>
        public static MarkerType Simple = new MarkerType("Simple");
		public static MarkerType Cross = new MarkerType("Cross");
		public static MarkerType Polygon = new MarkerType("Polygon");
		public static MarkerType Ring = new MarkerType("Ring");
		public static MarkerType Square = new MarkerType("Square");
		public static MarkerType Star = new MarkerType("Star");
		public static MarkerType Triangle = new MarkerType("Triangle");
		public static MarkerType InvertedTriangle = new MarkerType("InvertedTriangle");
		public static MarkerType Diamond = new MarkerType("Diamond");
		public static MarkerType Plus = new MarkerType("Plus");
		public static MarkerType Pentagon = new MarkerType("Pentagon");
    }

}

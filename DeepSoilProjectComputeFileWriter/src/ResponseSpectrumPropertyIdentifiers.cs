/*
 * Holds the label RS_DAMPING for the response spectrum damping ratio; the private constructor
 * limits instances to those declared here.
 */
namespace DeepSoilProject.ComputeFileWriter {
	public class ResponseSpectrumPropertyIdentifiers : FileLabel {
		
		private ResponseSpectrumPropertyIdentifiers(string fileString) : base(fileString) { }
		
		public static readonly ResponseSpectrumPropertyIdentifiers DampingRatio = new("RS_DAMPING");
	}
}

/*
 * Maps a bool to one of two fixed file labels, TRUE or FALSE, using the shared FileLabel base.
 */
namespace DeepSoilProject.ComputeFileWriter {
	public class BoolType : FileLabel {
		
		private BoolType(string fileString) : base(fileString) { }
		
		public static readonly BoolType True = new("TRUE");
		public static readonly BoolType False = new("FALSE");

		public static string ToFileString(bool value) {
			return value ? True.FileString : False.FileString;
		}
	}
}

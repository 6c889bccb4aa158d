/*
 * Holds four numbers named Item1 to Item4, set one at a time or all together through the
 * constructor; nothing here checks or relates them.
 */
namespace DeepSoilProject.ViewModels
{
    public class RefCurveData
    {
        public double Item1 { get; set; }
        public double Item2 { get; set; }
        public double Item3 { get; set; }
        public double Item4 { get; set; }

        public RefCurveData() { }
        public RefCurveData(double item1, double item2, double item3, double item4)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
        }
    }
}

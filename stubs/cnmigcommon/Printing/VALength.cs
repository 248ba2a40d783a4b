// Stand-in for the host application: a length of paper, given in micrometres.
namespace Selnevel.VeinApp.Helper.Printing
{
    public class VALength
    {
        public VALength(double micrometre)
        {
            Micrometre = micrometre;
        }

        public double Micrometre { get; private set; }

        /// <summary>The length in pixels at 96 dpi.</summary>
        public double PX
        {
            get { return Micrometre * 96.0 / 25400.0; }
        }
    }
}

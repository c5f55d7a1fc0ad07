/*
 * Pull-back load settings. Display joins the value and the units with one space; for example, 2.5
 * and "kN" give "2.5 kN".
 */
namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class PullBackLoad
    {
        public bool IsEnabled { get; set; }
        public double Value { get; set; }
        public string Units { get; set; }
        public string Display
        {
            get
            {
                return string.Format("{0} {1}", Value, Units);
            }
        }
    }
}

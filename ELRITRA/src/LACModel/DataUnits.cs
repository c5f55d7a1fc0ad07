namespace LACModel
{
    /// <summary>
    /// Units of the project. SystemUnits stores 1 for imperial (feet and pounds) and 2 for metric.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum DataUnits
    {
        Imperial = FT_LB,
        IMPERIAL = FT_LB,
        /// <summary>
        /// Imperial units.
        /// </summary>
        FT_LB = 1,
        English = FT_LB,
        english = FT_LB,
        FEET = FT_LB,
        /// <summary>
        /// Metric units.
        /// </summary>
        M_KG = 2,
        Metric = M_KG,
        METRIC = M_KG,
        metric = M_KG,
        METRICS = M_KG,
        Meters = M_KG,
        METERS = M_KG,
        METER = M_KG,
    }
}

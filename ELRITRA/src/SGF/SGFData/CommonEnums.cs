namespace LACModel.SGFData.CommonEnums
{
    /// <summary>
    /// Enums of the SGF export; each is written by name (SGFOperations uses a StringEnumConverter),
    /// so renaming a member changes the exported text.
    /// </summary>
    public enum AmplificationMode
    {
        None,
        NA,
        Line,
        Link,
        LinkGroup,
        Cluster
    }

    public enum AmplificationType
    {
        NA,
        BiAmp
    }

    public enum ArrayType
    {
        Unknown,
        UpCrossOverBar,
        DownCrossOverBar,
        InvertedCrossOverBar,
        VerticalCouplingBar
    }

    /// <summary>
    /// Auto is exported when a speaker has no enabled circuit mode.
    /// </summary>
    public enum CGMode
    {
        None,
        Auto,
        Single4,
        Single8,
        Dual4,
        Dual8
    }

    /// <summary>
    /// Crossover frequency read from the preset name.
    /// </summary>
    public enum Crossover
    {
        NA,
        Hz_60,
        Hz_80
    }

    public enum EQFilterType
    {
        None,
        PEQ,
        ParametricEQ,
        LowShelf,
        HighShelf,
        LowAndHighPass
    }

    public enum ProductType
    {
        VTX,
        SRX
    }

    /// <summary>
    /// The names are the exported speaker identifiers, hence their mixed case.
    /// </summary>
    public enum SpeakerType
    {
        None,
        t8,
        t10,
        t12,
        t12p,
        SRX712M,
        SRX715,
        srx718s,
        srx725la,
        SRX728S,
        vtxv10,
        vtxv12,
        vtxv15,
        vtxv20,
        VTX_V25,
        vtxv25xt,
        vtxv25sp,
        vtxv28bp,
        vtxv28sp,
        vtxs25,
        vtxs28,
        vtxg28
    }

    /// <summary>
    /// Only distributed subwoofers have an orientation; every other array exports NA.
    /// </summary>
    public enum SubWooferOrientation
    {
        NA,
        Horizontal,
        Vertical
    }

    public enum Symmetry
    {
        Symmetry,
        Asymmetry
    }
}

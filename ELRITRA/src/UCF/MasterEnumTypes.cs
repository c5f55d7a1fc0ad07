/*
 * Defines the names written into UCF output for amplification, speakers, amplification modes,
 * array layouts, circuit modes and EQ filters. Each member carries a UCFMap attribute naming its
 * counterpart in the LACModel enums. UCFProvider passes model values through UCFMapping.MapEnum or
 * ToEnum to get these names as strings. It writes the Unknown member's name directly when a
 * setting is missing or disabled.
 */
using System;
using LACModel;
using LACUtilities;

namespace ELRITRA.UCF
{
    #region UCF Array Types

    enum MasterAmplificationType
    {
        [UCFMap(AmplificationType.None)]
        Unknown,

        [UCFMap(AmplificationType.HD)]
        ITechHD,

        [UCFMap(AmplificationType.HD4)]
        ITech4HD,

        [UCFMap(AmplificationType.Centric)]
        Centric
    }

    /// <summary>
    /// GetUCFUnitsRelativeInput writes SRX928S boxes as SRX918S before mapping, while every other
    /// box type goes through SpeakerMapping's BoxTypeMap first.
    /// </summary>
    enum MasterSpeakerType
    {
        [UCFMap(BoxTypes.None)]
        None,
        [UCFMap(BoxTypes.VTX_V25_II)]
        VTX_V25_II,
        [UCFMap(BoxTypes.VTX_V25_II_CS)]
        VTX_V25_II_CS,
        [UCFMap(BoxTypes.VTX_A12)]
        VTX_A12,
        [UCFMap(BoxTypes.VTX_V20)]
        VTX_V20,
        [UCFMap(BoxTypes.VTX_S28)]
        VTX_S28,
        [UCFMap(BoxTypes.VTX_S25)]
        VTX_S25,
        [UCFMap(BoxTypes.VTX_G28)]
        VTX_G28,
        [UCFMap(BoxTypes.VTX_A12W)]
        VTX_A12W,
        [UCFMap(BoxTypes.VTX_V20BA)]
        VTX_V20BA,
        [UCFMap(BoxTypes.VT_4886)]
        VT_4886,
        [UCFMap(BoxTypes.VT_4883)]
        VT_4883,
        [UCFMap(BoxTypes.VTX_A8)]
        VTX_A8,
        [UCFMap(BoxTypes.VTX_B18)]
        VTX_B18,
        [UCFMap(BoxTypes.VTX_B28)]
        VTX_B28,
        [UCFMap(BoxTypes.VTX_A6)]
        VTX_A6,
        [UCFMap(BoxTypes.VTX_B15)]
        VTX_B15,
        [UCFMap(BoxTypes.VTX_B15G)]
        VTX_B15G,
        [UCFMap(BoxTypes.SRX906LA)]
        SRX906LA,
        [UCFMap(BoxTypes.SRX910LA)]
        SRX910LA,
        [UCFMap(BoxTypes.SRX918S)]
        SRX918S,
        [UCFMap(BoxTypes.SRX928S)]
        SRX928S,
    }

    enum MasterAmplificationMode
    {
        [UCFMap(AmplificationModeEnum.None)]
        Unknown,
        
        [UCFMap(AmplificationModeEnum.Discrete)]
        Discrete,
        
        [UCFMap(AmplificationModeEnum.Paralel)]
        Paralel,
        
        [UCFMap(AmplificationModeEnum.Four_CH_Active)]
        Four_CH_Active,
        
        [UCFMap(AmplificationModeEnum.Two_CH_BiAmp)]
        Two_CH_BiAmp,
    }

    /// <summary>
    /// GSoE has a mapping here, but UCFProvider.CanGenerateUCF reports GSoE arrays as not
    /// exportable.
    /// </summary>
    enum MasterArrayType
    {
        [UCFMap(ClusterType.NONE)]
        Unknown,

        [UCFMap(ClusterType.FLOWN)]
        Flown,

        [UCFMap(ClusterType.GROUND)]
        GroundStack,

        [UCFMap(ClusterType.SUB_FLOWN)]
        FlownSubs,

        [UCFMap(ClusterType.GSoE)]
        GSoE,

        [UCFMap(ClusterType.POINT_SOURCE)]
        PointSource
    }

    enum MasterCircuitMode
    {
        [UCFMap(CircuitModeType.NONE)]
        Unknown,

        /// <summary>
        /// OneBox, TwoBox and ThreeBox carry no UCFMap attribute, so no CircuitModeType value is
        /// tied to them by an attribute.
        /// </summary>
        OneBox,
        TwoBox,
        ThreeBox,

        [UCFMap(CircuitModeType.CUSTOM)]
        Custom,
    }

    /// <summary>
    /// UCFProvider reads Q only for PEQ and slope only for HPSh2; HPSh1 and Unknown leave QOrSlope
    /// at 0.
    /// </summary>
    enum MasterEQFilterType
    {
        [UCFMap(FilterType.None)]
        Unknown,

        [UCFMap(FilterType.HPSh1)]
        HPSh1,

        [UCFMap(FilterType.HPSh2)]
        HPSh2,

        [UCFMap(FilterType.PEQ)]
        PEQ,
    }

    #endregion
}

/*
 * Converts model-side values into the SGF enums from LACModel.SGFData.CommonEnums through ToSGF
 * extension overloads, one per source type, picked by the compiler from the argument's static
 * type. Each overload is a stateless lookup: it seeds a fallback result, overwrites it when the
 * input matches a known case, and returns it. Unmatched input never throws. It yields a neutral
 * member (Unknown or None) or, for product type, VTX. No state is shared, so the overloads can be
 * called in any order.
 */
using LACModel.SGFData.CommonEnums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELRITRA.SGF
{
    internal static class SGFMapping
    {
        public static ArrayType ToSGF(this LACModel.ClusterType value)
        {
            // Both the seed and the default branch give Unknown, so any ClusterType other than the
            // four listed members comes back as Unknown.
            ArrayType retVal = ArrayType.Unknown;

            switch (value)
            {
                case LACModel.ClusterType.VerticalCouplingBar:
                    retVal = ArrayType.VerticalCouplingBar;
                    break;
                case LACModel.ClusterType.InvertedDownRigging:
                    retVal = ArrayType.InvertedCrossOverBar;
                    break;
                case LACModel.ClusterType.UpRigging:
                    retVal = ArrayType.UpCrossOverBar;
                    break;
                case LACModel.ClusterType.DownRigging:
                    retVal = ArrayType.DownCrossOverBar;
                    break;
                default:
                    retVal = ArrayType.Unknown;
                    break;
            }

            return retVal;
        }

        public static ProductType ToSGF(this LACModel.ProductType value)
        {
            // VTX is the seed, not None, so only SRX maps to SRX and every other
            // LACModel.ProductType value becomes VTX. A caller therefore cannot tell a genuine VTX
            // input from an unmatched one by the result alone.
            ProductType retVal = ProductType.VTX;

            if (value == LACModel.ProductType.SRX)
            {
                retVal = ProductType.SRX;
            }
            return retVal;
        }

        /// <summary>
        /// Only the filter's type string is read; no other field of the filter affects the result.
        /// </summary>
        public static EQFilterType ToSGF(this LACUtilities.filter value)
        {
            EQFilterType retVal = EQFilterType.None;

            // Matches value.type by exact, case-sensitive string comparison, so "peq" or "PEQ "
            // falls to None. A null type string also reaches the default branch and yields None.
            switch (value.type)
            {
                case "PEQ":
                    retVal = EQFilterType.ParametricEQ;
                    break;
                case "HPSh1":
                    retVal = EQFilterType.LowShelf;
                    break;
                case "HPSh2":
                    retVal = EQFilterType.HighShelf;
                    break;
                default:
                    retVal = EQFilterType.None;
                    break;
            }

            return retVal;
        }

        public static SpeakerType ToSGF(this LACModel.BoxTypes value)
        {
            // There is no default branch: unlisted box types return the seeded None. The spelling
            // of the target members varies (SRX712M versus srx718s, VTX_V25 versus vtxv20), so a
            // new case must name the SGF member exactly as it is declared.
            SpeakerType retVal = SpeakerType.None;

            switch (value)
            {
                case LACModel.BoxTypes.PD8BP_8:
                    retVal = SpeakerType.t8;
                    break;
                case LACModel.BoxTypes.PD8BP_10:
                    retVal = SpeakerType.t10;
                    break;
                case LACModel.BoxTypes.PD8BP_12:
                    retVal = SpeakerType.t12;
                    break;
                case LACModel.BoxTypes.PD8SP_12:
                    retVal = SpeakerType.t12p;
                    break;

                case LACModel.BoxTypes.SRX712M:
                    retVal = SpeakerType.SRX712M;
                    break;
                case LACModel.BoxTypes.SRX715:
                    retVal = SpeakerType.SRX715;
                    break;
                case LACModel.BoxTypes.SRX718S:
                    retVal = SpeakerType.srx718s;
                    break;
                case LACModel.BoxTypes.SRX725LA:
                    retVal = SpeakerType.srx725la;
                    break;
                case LACModel.BoxTypes.SRX728S:
                    retVal = SpeakerType.SRX728S;
                    break;

                case LACModel.BoxTypes.VTX_V10:
                    retVal = SpeakerType.vtxv10;
                    break;
                case LACModel.BoxTypes.VTX_V12:
                    retVal = SpeakerType.vtxv12;
                    break;
                case LACModel.BoxTypes.VTX_V15:
                    retVal = SpeakerType.vtxv15;
                    break;
                case LACModel.BoxTypes.VTX_V20:
                    retVal = SpeakerType.vtxv20;
                    break;
                case LACModel.BoxTypes.VTX_V25:
                    retVal = SpeakerType.VTX_V25;
                    break;
                case LACModel.BoxTypes.VTX_V25XT:
                    retVal = SpeakerType.vtxv25xt;
                    break;
                case LACModel.BoxTypes.VTX_V25SP:
                    retVal = SpeakerType.vtxv25sp;
                    break;
                case LACModel.BoxTypes.VTX_V28BP:
                    retVal = SpeakerType.vtxv28bp;
                    break;
                case LACModel.BoxTypes.VTX_V28SP:
                    retVal = SpeakerType.vtxv28sp;
                    break;
                case LACModel.BoxTypes.VTX_S25:
                    retVal = SpeakerType.vtxs25;
                    break;
                case LACModel.BoxTypes.VTX_S28:
                    retVal = SpeakerType.vtxs28;
                    break;
                case LACModel.BoxTypes.VTX_G28:
                    retVal = SpeakerType.vtxg28;
                    break;
            }

            return retVal;
        }

        public static AmplificationMode ToSGF(this LACModel.AmplificationModeEnum value)
        {
            // Group maps to LinkGroup and Clust to Cluster; any other mode keeps the seeded None.
            AmplificationMode retVal = AmplificationMode.None;

            switch (value)
            {
                case LACModel.AmplificationModeEnum.Clust:
                    retVal = AmplificationMode.Cluster;
                    break;
                case LACModel.AmplificationModeEnum.Link:
                    retVal = AmplificationMode.Link;
                    break;
                case LACModel.AmplificationModeEnum.Line:
                    retVal = AmplificationMode.Line;
                    break;
                case LACModel.AmplificationModeEnum.Group:
                    retVal = AmplificationMode.LinkGroup;
                    break;
            }

            return retVal;
        }

        public static CGMode ToSGF(this LACModel.CircuitModeType value)
        {
            // Each of the four impedance modes has a direct counterpart; any other value returns
            // None.
            CGMode retVal = CGMode.None;

            switch (value)
            {
                case LACModel.CircuitModeType.Single8Ohm:
                    retVal = CGMode.Single8;
                    break;
                case LACModel.CircuitModeType.Single4Ohm:
                    retVal = CGMode.Single4;
                    break;
                case LACModel.CircuitModeType.Dual8Ohm:
                    retVal = CGMode.Dual8;
                    break;
                case LACModel.CircuitModeType.Dual4Ohm:
                    retVal = CGMode.Dual4;
                    break;
            }

            return retVal;
        }
    }
}

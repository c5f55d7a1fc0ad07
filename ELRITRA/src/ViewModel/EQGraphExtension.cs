/*
 * Switches an EQ graph control between SRX and VTX layouts on input channel 0. For SRX, curves 1–3
 * lose their parent graph, and curves 0 and 4 plus the input graph become read-only. For VTX,
 * those curves share curve 0's parent graph and stay writeable. Curve 4's label, the nub drawing
 * mode and the gain refinement set follow the same flag. Channel 0 must hold at least five curves.
 */
namespace ELRITRA.ViewModel
{
    internal static class EQGraphExtension
    {
        public static void ConfigureForProductType(this EQGraphControl.EQGraphControl eqGraph, bool isSRXSeries)
        {
            var vtxChannel = isSRXSeries ? null : eqGraph.InputEQGraph.Channels[0].Curves[0].ParentGraph;
            eqGraph.InputEQGraph.Channels[0].Curves[1].ParentGraph = vtxChannel;
            eqGraph.InputEQGraph.Channels[0].Curves[2].ParentGraph = vtxChannel;
            eqGraph.InputEQGraph.Channels[0].Curves[3].ParentGraph = vtxChannel;

            eqGraph.InputEQGraph.Channels[0].Curves[4].CurveLabel = isSRXSeries ? "2" : "3";

            eqGraph.InputEQGraph.Channels[0].Curves[0].IsSRX = isSRXSeries;
            eqGraph.InputEQGraph.Channels[0].Curves[4].IsSRX = isSRXSeries;

            eqGraph.InputEQGraph.IsWriteable = !isSRXSeries;
            eqGraph.InputEQGraph.Channels[0].Curves[0].IsWriteable = !isSRXSeries;
            eqGraph.InputEQGraph.Channels[0].Curves[4].IsWriteable = !isSRXSeries;

            // Curve 4's ParentGraph is not reassigned in this method, so it must already be set.
            eqGraph.InputEQGraph.Channels[0].Curves[4].ParentGraph.NubDrawPeqWhich = isSRXSeries ? EQGraphControl.NubDrawWhich.MIDONLY : EQGraphControl.NubDrawWhich.ALLNUBS;

            if (isSRXSeries)
            {
                eqGraph.UpdateGainRefinement(EQGraphControl.GainRefinementRepository.SRXValue);
            }
            else
            {
                eqGraph.UpdateGainRefinement(EQGraphControl.GainRefinementRepository.VTXValue);
            }
        }
    }
}

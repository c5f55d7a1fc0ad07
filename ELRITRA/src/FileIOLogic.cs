/*
 * Fills a FileIO with the models, colour values, gain, group data and cached GUIDs held by a LAC
 * instance, assigning each field in one Setup call.
 */
using LACModel;

namespace ELRITRA
{
    public static class FileIOLogic
    {
        public static void Setup(this FileIO FileIO, LAC lac)
        {
            FileIO.ProjMdl = lac.ProjMdl;
            FileIO.VenueMdl = lac.VenueMdl;
            FileIO.ArrayMdl = lac.ArrayMdl;
            FileIO.MappingMdl = lac.MappingMdl;
            FileIO.OptionsMdl = lac.OptionsMdl;

            // Level colour values come from the mapping model, while isobar and line colours come
            // from the LAC object itself.
            FileIO.nLev = lac.MappingMdl.nLev;
            FileIO.nR = lac.MappingMdl.nR;
            FileIO.nG = lac.MappingMdl.nG;
            FileIO.nB = lac.MappingMdl.nB;

            FileIO.nIsoR = lac.nIsoR;
            FileIO.nIsoG =  lac.nIsoG;
            FileIO.nIsoB =  lac.nIsoB;

            FileIO.nLineR =  lac.nLineR;
            FileIO.nLineG =  lac.nLineG;
            FileIO.nLineB =  lac.nLineB;

            FileIO.bEnableAllBtn =  lac.bEnableAllBtn;

            FileIO.GainEQ = lac.GainEQ;

            FileIO.colGroups = lac.ColGroups;

            FileIO.dataContSubs =  lac.dataContSubs;

            // Units takes the options model's IsImperial value.
            FileIO.Units = lac.OptionsMdl.IsImperial;

            // Group and array identifiers come from the LAC GUID cache.
            FileIO.GroupId = lac.sgfGuidCache.GroupId;
            FileIO.ArrayIds = lac.sgfGuidCache.ArrayIds;
        }
    }
}

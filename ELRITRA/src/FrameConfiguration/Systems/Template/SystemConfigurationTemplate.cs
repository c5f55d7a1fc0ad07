/*
 * Abstract base that turns a subclass's nested table of mode, then suspension point, then frame
 * types into a SystemSelection tree. The constructor fills Repository and checks it, then fills
 * FrameDetails and checks it, then builds the tree once and exposes it as System. Building goes
 * from modes through suspension points down to frames. Each frame is created empty, and then any
 * action stored in FrameDetails under its FormKey fills it in. FrameDetails' initializer runs
 * before the constructor body, so the table exists when subclasses add to it.
 */
using ELRITRA.FrameConfiguration.DataContractClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using LACModel;
using System;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.Systems.Template
{
    abstract class SystemConfigurationTemplate
    {
        protected Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>> Repository;
        protected abstract void InitializeRepository();
        protected abstract void InitializeFrameDetails();
        protected abstract FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type);
        public SystemSelection System { get; private set; }

        protected int FormKey(ModeEnum mode, SuspensionPointEnum suspensionPoint, FrameCtrlType frameType)
        {
            // Packs the three enum values into one int. For example, mode 1, suspension point 2
            // and frame 5 give ((1*4)+2)*46+5 = 281. Keys stay distinct only while suspension
            // point values are below 4 and frame values are below 46.
            return (((((int)mode) * 4) + ((int)suspensionPoint)) * 46) + (int)frameType;
        }
        private FrameType CreateFrame(ModeEnum mode, SuspensionPointEnum suspensionPoint, FrameCtrlType type)
        {
            FrameType result = new FrameType()
            {
                Type = type
            };

            int key = FormKey(mode, suspensionPoint, type);
            // A frame with no matching action keeps the empty collections and the disabled load
            // from FrameType's constructor.
            if (FrameDetails.ContainsKey(key))
            {
                FrameDetails[key].Invoke(result);
            }

            return result;
        }
        
        private List<FrameType> InitializeFrames(ModeEnum mode, SuspensionPointEnum suspensionPoint, IEnumerable<FrameCtrlType> types)
        {
            List<FrameType> result = new List<FrameType>();
            foreach(var type in types)
            {
                result.Add(CreateFrame(mode, suspensionPoint, type));
            }

            return result;
        }
        private SuspensionPoint InitializeSuspensionPoint(ModeEnum mode, SuspensionPointEnum type)
        {
            // The indexers throw KeyNotFoundException for a missing pair. Callers pass only keys
            // taken from Repository itself.
            return new SuspensionPoint(InitializeFrames(mode, type, Repository[mode][type]), DefaultFrame(mode, type))
            {
                Type = type
            };
        }
        private List<SuspensionPoint> InitializeSuspensionPoints(ModeEnum mode, IEnumerable<SuspensionPointEnum> types)
        {
            List<SuspensionPoint> result = new List<SuspensionPoint>();
            foreach (var type in types)
            {
                result.Add(InitializeSuspensionPoint(mode, type));
            }

            return result;
        }        
        private Mode InitializeMode(ModeEnum  type)
        {
           // Suspension points come from this mode's dictionary keys, in that dictionary's
           // enumeration order.
           return new Mode(InitializeSuspensionPoints(type, Repository[type].Keys))
            {
                Type = type
            };
        }
        private List<Mode> InitializeModes(IEnumerable<ModeEnum> types)
        {
            List<Mode> result = new List<Mode>();
            foreach (var type in types)
            {
                result.Add(InitializeMode(type));
            }

            return result;
        }
        private SystemSelection InitislizeSystemSelection(SystemTypes type)
        {
            // Modes come from Repository.Keys, so only modes the subclass defined appear in the
            // tree.
            return new SystemSelection(InitializeModes(Repository.Keys))
            {
                Type = type
            };
        }
        protected Dictionary<int, Action<FrameType>> FrameDetails = new Dictionary<int, Action<FrameType>>();
        public SystemConfigurationTemplate(SystemTypes type)
        {
            InitializeRepository();

            if(Repository == null ||
                Repository.Count == 0)
            {
                // A null table and an empty table both raise ArgumentNullException.
                throw new ArgumentNullException("Repository");
            }

            InitializeFrameDetails();
            // Each subclass must register at least one detail action, even if most of its frames
            // need none.
            if (FrameDetails == null ||
                FrameDetails.Count == 0)
            {
                throw new ArgumentNullException("FrameDetails");
            }

            // Built last, because building reads both Repository and FrameDetails.
            System = InitislizeSystemSelection(type);
        }
    }
}

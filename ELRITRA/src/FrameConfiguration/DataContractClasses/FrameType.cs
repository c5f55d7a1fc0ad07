/*
 * Describes one selectable frame: its control type, extension bar locations and positions,
 * pull-back frame options and pull-back load. The constructor creates all of these empty so that
 * seed-data actions can fill them in. GetComponent sets a filter on that same pull-back
 * collection, based on the speaker box types, and returns it.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using LACModel;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class FrameType : HasType<FrameCtrlType>
    {
        public ExtensionBarLocation Location { get; private set; }
        public ExtensionBarPosition Position { get; private set; }
        public PullBackFrameType PullBackFrame { get; private set; }
        public PullBackLoad PullBackLoadValue { get; private set; }
        public FrameType()
        {
            Location = new ExtensionBarLocation();
            Position = new ExtensionBarPosition();
            PullBackFrame = new PullBackFrameType();
            PullBackLoadValue = new PullBackLoad();
        }
        public PullBackFrameType GetComponent(IEnumerable<BoxTypes> speakerTypes)
        {
            // All returns true for an empty sequence, so no boxes also excludes V20PB. A null
            // argument, or any other box type, clears the filter. Each call overwrites the filter
            // left by the previous call on this shared instance.
            if(speakerTypes != null &&
                speakerTypes.All(s => s == BoxTypes.NoBox || s == BoxTypes.HB1_BB1))
            {
                PullBackFrame.Filter = new System.Predicate<FrameCtrlType>(t => !(t == FrameCtrlType.V20PB));
            }
            else
            {
                PullBackFrame.Filter = null;
            }
            return PullBackFrame;
        }
    }

    public class NullFrameType : FrameType {
        public NullFrameType() { }
    }
}

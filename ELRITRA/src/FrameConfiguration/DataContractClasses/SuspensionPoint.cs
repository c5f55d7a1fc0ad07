/*
 * A suspension point holds frames keyed by FrameCtrlType, with NullFrameType as its null object.
 * The template builds it through the four-argument constructor so that a default frame is passed
 * in with the items.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using LACModel;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class SuspensionPoint : ComponentCollection<SuspensionPointEnum, FrameCtrlType, FrameType>
    {
        public SuspensionPoint() : base() { }
        public SuspensionPoint(IEnumerable<FrameType> items) : base(items) { }
        public SuspensionPoint(params FrameType[] items) : base(items) { }
        /// <summary>
        /// The default value comes from each template's DefaultFrame for this mode and suspension
        /// point.
        /// </summary>
        public SuspensionPoint(IEnumerable<FrameType> items, FrameCtrlType defaultValue) : base(items, defaultValue) { }

        protected override FrameType NullType()
        {
            return new NullFrameType();
        }
    }
    public class NullSuspensionPoint : SuspensionPoint {
        public NullSuspensionPoint() : base() { }
    }
}

/*
 * A mode holds suspension points keyed by SuspensionPointEnum. NullType supplies a
 * NullSuspensionPoint as this collection's null object, in the same way the other levels of the
 * tree supply theirs.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class Mode : ComponentCollection<ModeEnum, SuspensionPointEnum, SuspensionPoint>
    {
        public Mode() : base() { }
        public Mode(IEnumerable<SuspensionPoint> items) : base(items) { }
        public Mode(params SuspensionPoint[] items) : base(items) { }

        protected override SuspensionPoint NullType()
        {
            return new NullSuspensionPoint();
        }
    }
    public class NullMode : Mode { 
        public NullMode() : base(){ }
    }
}

/*
 * The pull-back frame choices offered for a frame, as FrameCtrlType values. FrameType.GetComponent
 * can attach a filter to it.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using LACModel;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class PullBackFrameType : ComponentCollection<FrameCtrlType>
    {
        public PullBackFrameType() : base() { }
        public PullBackFrameType(IEnumerable<FrameCtrlType> items) : base(items) { }
        public PullBackFrameType(params FrameCtrlType[] items) : base(items) { }
    }
}   

/*
 * The root of one system's tree: modes keyed by ModeEnum, with NullMode as the null object.
 * FrameRepository stores one per system type and returns NullSystemSelection when none matches.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using LACModel;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class SystemSelection : ComponentCollection<SystemTypes, ModeEnum, Mode>
    {
        public SystemSelection() : base() { }
        public SystemSelection(IEnumerable<Mode> items) : base(items) { }
        public SystemSelection(params Mode[] items) : base(items) { }

        protected override Mode NullType()
        {
            return new NullMode();
        }
    }
    public class NullSystemSelection : SystemSelection
    {
        public NullSystemSelection() : base() { }
    }
}

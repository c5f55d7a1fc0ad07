/*
 * A collection of integer extension bar positions. Seed data fills it, for example with 1 to 6.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class ExtensionBarPosition : ComponentCollection<int>
    {
        public ExtensionBarPosition() : base() { }
        public ExtensionBarPosition(IEnumerable<int> items) : base(items) { }
        public ExtensionBarPosition(params int[] items) : base(items) { }
    }
}

/*
 * A collection of extension bar location values. Its constructors forward an empty set, a sequence
 * or an argument list unchanged to ComponentCollection.
 */
using ELRITRA.FrameConfiguration.BaseClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using System.Collections.Generic;

namespace ELRITRA.FrameConfiguration.DataContractClasses
{
    public class ExtensionBarLocation : ComponentCollection<ExtensionBarLocationEnum>
    {
        public ExtensionBarLocation() : base() { }
        public ExtensionBarLocation(IEnumerable<ExtensionBarLocationEnum> items) : base(items) { }
        public ExtensionBarLocation(params ExtensionBarLocationEnum[] items) : base(items) { }
    }
}

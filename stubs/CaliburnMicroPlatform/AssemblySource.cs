// Stand-in for Caliburn.Micro's AssemblySource (WPF platform part, not served):
// the assemblies searched for views and, by the caller, for MEF parts.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class AssemblySource
    {
        public static readonly List<Assembly> Instance = new List<Assembly>();
    }
}

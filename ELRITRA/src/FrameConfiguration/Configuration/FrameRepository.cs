/*
 * Builds, on first access, one shared lookup of system selections from seven seed templates and
 * answers queries by system type. The Lazy wrapper defers the private constructor until Instance
 * is first read. Each template's own constructor builds its complete SystemSelection tree, and
 * only that tree is kept. GetComponent never returns null.
 */
using ELRITRA.FrameConfiguration.DataContractClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.SeedData;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ELRITRA.FrameConfiguration.Configuration
{
    public class FrameRepository
    {
        private static Lazy<FrameRepository> _Instance = new Lazy<FrameRepository>(() => { return new FrameRepository(); });
        public static FrameRepository Instance 
        { 
            get 
            {
                return _Instance.Value;
            } 
        }

        private Collection<SystemSelection> _Repository = new Collection<SystemSelection>();
        private FrameRepository()
        {
            new List<SystemConfigurationTemplate>()
            {
                new VTX_V20(),
                new VTX_25_II(),
                new VTX_25_II_CS(),
                new VTX_A12(),
                new VTX_A8(),
                new VTX_S25(),
                new VTX_S28()
            }.ForEach(s => _Repository.Add(s.System));

            InitialiRules();
        }
        public virtual SystemSelection GetComponent(SystemTypes systemType)
        {
            // If several entries share a type, the earliest added wins. An unknown type gets a new
            // NullSystemSelection instead of null.
            return _Repository.FirstOrDefault(s => s.Type == systemType) ?? new NullSystemSelection();
        }
        private void InitialiRules()
        {
        }
    }
}

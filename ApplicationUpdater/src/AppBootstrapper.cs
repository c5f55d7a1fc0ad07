/*
 * Wires Caliburn.Micro to a MEF container and opens the updater shell at startup. Configure builds
 * the container from every assembly in AssemblySource, then registers one shared window manager,
 * one event aggregator and the container itself. GetInstance resolves requests by contract name,
 * and OnStartup shows the shell view model that the container creates.
 */
using Caliburn.Micro;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Windows;
using ApplicationUpdater.ViewModels;

namespace ApplicationUpdater
{
    internal class AppBootstrapper : BootstrapperBase
    {
        private CompositionContainer container;

        public AppBootstrapper() : base(true)
        {
            Start();
        }

        protected override void Configure()
        {
            base.Configure();

            this.container = new CompositionContainer(new AggregateCatalog(
                AssemblySource.Instance.Select(x => new AssemblyCatalog(x)).OfType<ComposablePartCatalog>()));

            // Each exported value is a single instance, so every importer of IEventAggregator gets
            // the same aggregator. The pages and the shell depend on this to exchange messages.
            var batch = new CompositionBatch();
            batch.AddExportedValue<IWindowManager>(new WindowManager());
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue(this.container);

            this.container.Compose(batch);
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            // An empty key falls back to the type's MEF contract name, and a non-empty key is the
            // contract itself. The first match is returned, and no match throws.
            var contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
            var exports = this.container.GetExportedValues<object>(contract);

            if (exports.Count() > 0)
            {
                return exports.First();
            }

            throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            base.OnStartup(sender, e);
            DisplayRootViewFor<ApplicationUpdaterShellViewModel>();
        }
    }
}

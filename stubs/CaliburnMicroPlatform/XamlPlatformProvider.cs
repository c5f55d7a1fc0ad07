// Stand-in for Caliburn.Micro's WPF platform provider (WPF platform part, not served): the "on the UI
// thread" work of Caliburn.Micro.Core (PublishOnUIThreadAsync, NotifyOfPropertyChange) runs on the WPF dispatcher.
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public class XamlPlatformProvider : DefaultPlatformProvider
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public override void BeginOnUIThread(Action action) => _dispatcher.BeginInvoke(action);

        public override Task OnUIThreadAsync(Func<Task> action) => _dispatcher.InvokeAsync(action).Task.Unwrap();

        public override void OnUIThread(Action action)
        {
            if (_dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }
    }
}

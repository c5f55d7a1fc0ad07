// Stand-in for Caliburn.Micro's ViewLocator and ViewModelBinder (WPF platform part, not served):
// finds the view for a view model by name (ViewModels.XViewModel -> Views.XView), sets its DataContext
// and applies the x:Name conventions: a Button named like a view-model method calls it (a Can<Name>
// property enables it); a TextBlock, ProgressBar or CheckBox named like a property binds to it.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        public static FrameworkElement LocateAndBind(object model)
        {
            var modelType = model.GetType();
            var viewName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            if (viewName.EndsWith("ViewModel"))
            {
                viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            }

            var viewType = new[] { modelType.Assembly }.Concat(AssemblySource.Instance)
                .Select(a => a.GetType(viewName)).FirstOrDefault(t => t != null);
            if (viewType == null)
            {
                // Caliburn.Micro does not throw here; it returns a TextBlock saying that the view
                // cannot be found.
                throw new InvalidOperationException("Cannot find the view " + viewName + " for " + modelType.FullName + ".");
            }

            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = model;
            BindNamedElements(view, model);
            return view;
        }

        private static void BindNamedElements(DependencyObject element, object model)
        {
            if (element is FrameworkElement named)
            {
                var ownDataContext = named.ReadLocalValue(FrameworkElement.DataContextProperty);
                if (ownDataContext != DependencyProperty.UnsetValue && ownDataContext != model)
                {
                    return; // a nested view, bound to its own model
                }

                if (!string.IsNullOrEmpty(named.Name))
                {
                    BindByName(named, named.Name, model);
                }
            }

            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                BindNamedElements(child, model);
            }
        }

        private static void BindByName(object element, string name, object model)
        {
            var modelType = model.GetType();
            // Only these four element types get conventions here; Caliburn.Micro also has
            // conventions for TextBox, ItemsControl, Selector, ContentControl and more.
            switch (element)
            {
                case Button button:
                    var method = modelType.GetMethod(name, Type.EmptyTypes);
                    if (method != null)
                    {
                        button.Click += (sender, e) => method.Invoke(model, null);
                        // Only a Can property enables the button here; Caliburn.Micro also accepts
                        // a Can method as the guard.
                        if (modelType.GetProperty("Can" + name) != null)
                        {
                            button.SetBinding(UIElement.IsEnabledProperty, "Can" + name);
                        }
                    }
                    break;
                case TextBlock textBlock when modelType.GetProperty(name) != null:
                    textBlock.SetBinding(TextBlock.TextProperty, name);
                    break;
                case ProgressBar progressBar when modelType.GetProperty(name) != null:
                    progressBar.SetBinding(RangeBase.ValueProperty, name);
                    break;
                case CheckBox checkBox when modelType.GetProperty(name) != null:
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, name);
                    break;
            }
        }
    }
}

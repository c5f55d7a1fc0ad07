using System.Windows;

// Control styles without a theme of their own (NumericEditBox) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

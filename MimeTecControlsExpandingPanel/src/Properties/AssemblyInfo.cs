using System.Windows;

// the default template of ExpandingPanel is in Themes/Generic.xaml of this assembly
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

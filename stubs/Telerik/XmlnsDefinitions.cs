// Stand-in for Telerik UI for WPF (compile-only): maps Telerik's XAML namespace onto the stand-in's
// CLR namespaces, as the client's XAML names them.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.Charting")]

using System.Reflection;
using System.Web.UI;

[assembly: AssemblyTitle("MenuNavigator")]
[assembly: AssemblyVersion("1.0.0.0")]

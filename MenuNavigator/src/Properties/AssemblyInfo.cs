using System.Web.UI;

[assembly: WebResource("MenuNavigator.Expnav.css", "text/css")]
[assembly: WebResource("MenuNavigator.HoverEffect.css", "text/css")]
[assembly: WebResource("MenuNavigator.jquery-1.3.2.min.js", "text/javascript")]
[assembly: WebResource("MenuNavigator.SlowEffect.js", "text/javascript")]
[assembly: WebResource("MenuNavigator.OnClick.js", "text/javascript")]
[assembly: WebResource("MenuNavigator.OnClickShowEffect.js", "text/javascript")]
[assembly: WebResource("MenuNavigator.bluaro.gif", "image/gif")]

/*
 * Checks the menu control against a running site. One Host is shared by every test in the class
 * through the xUnit class fixture. Pages are fetched over HTTP, and the menu markup is reduced by
 * Outline and Entry to a "text>href[subs]" string. That string is compared with the menu file or
 * with fixed strings. Linked identifies each WebResource.axd link by fetching it and matching its
 * bytes against the assembly's manifest resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace MenuNavigator.Tests
{
    public class MenuTests : IClassFixture<Host>
    {
        private readonly HttpClient _client;

        public MenuTests(Host host)
        {
            _client = host.Client;
        }

        #region Demo page
        [Fact]
        public void DemoPageShowsTheMenuFile()
        {
            string html = Get("MenuDemo.aspx");
            XElement links = XElement.Load(Path.Combine(Host.Root, "MenuDemo/src/MenuNavigator.xml"));
            // Builds the expected outline from the XML in the same form, e.g. a Link with two
            // SubLinks gives "A>a.aspx[B>b.aspx,C>c.aspx]".
            Assert.Equal(string.Join(";", links.Elements("Link").Select(link => Entry(link) + "[" + string.Join(",", link.Elements("SubLink").Select(Entry)) + "]")), Outline(html));
            // The mode list must offer exactly these two values, in this order.
            Assert.Equal(new[] { "OnClick", "OnHover" }, Regex.Matches(html, "<option[^>]*value=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Matches("id=\"ckxSlowEffect\"[^>]*checked", html);
        }

        [Fact]
        public void ApplyLinksTheResourcesOfEachMode()
        {
            string first = Get("MenuDemo.aspx");
            // Each case gives the posted mode, whether the checkbox is sent, and the one resource
            // expected besides the three shared ones.
            foreach ((string mode, bool slow, string effect) in new[] { ("OnClick", false, "OnClick.js"), ("OnClick", true, "OnClickShowEffect.js"), ("OnHover", false, "HoverEffect.css"), ("OnHover", true, "SlowEffect.js") })
            {
                // Every post reuses the view state and event validation from the first GET, so
                // each case starts from the initial page rather than the previous post.
                Dictionary<string, string> form = new Dictionary<string, string>
                {
                    { "__VIEWSTATE", Field(first, "__VIEWSTATE") },
                    { "__EVENTVALIDATION", Field(first, "__EVENTVALIDATION") },
                    { "ddlDropDownMode", mode },
                    { "btnApply", "Apply" }
                };
                // An unchecked box is left out of the post entirely; "on" is what a browser sends
                // for a checked box with no value.
                if (slow)
                    form["ckxSlowEffect"] = "on";
                HttpResponseMessage response = _client.PostAsync("MenuDemo.aspx", new FormUrlEncodedContent(form)).Result;
                string html = response.Content.ReadAsStringAsync().Result;

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Matches("<option selected=\"selected\" value=\"" + mode + "\"", html);
                Assert.Equal(slow, Regex.IsMatch(html, "id=\"ckxSlowEffect\"[^>]*checked"));
                // Applying a mode must not change the menu items.
                Assert.Equal(Outline(first), Outline(html));
                // Sorted like Linked so the two sequences compare element by element.
                Assert.Equal(new[] { "Expnav.css", "bluaro.gif", "jquery-1.3.2.min.js", effect }.Select(n => "MenuNavigator." + n).OrderBy(n => n), Linked(html));
            }

            // A click menu with the slow effect after one without it still links its own script; both menus
            // are empty, so no arrow is linked.
            Assert.Equal(new[] { "Expnav.css", "jquery-1.3.2.min.js", "OnClick.js", "OnClickShowEffect.js" }.Select(n => "MenuNavigator." + n).OrderBy(n => n), Linked(Get("tests/TwoMenus.aspx")));
        }
        #endregion

        #region Other loading paths
        [Fact]
        public void SiteMapNodesNestByDepth()
        {
            Assert.Equal("Home>Default.aspx[Products>Products.aspx,Support>Support.aspx];About>About.aspx[]", Outline(Get("tests/File.aspx?method=SiteMap&file=SiteMap.xml")));
        }

        [Fact]
        public void ItemsDeclaredInMarkupAndAddedInCode()
        {
            Assert.Equal("Home>Default.aspx[];Products>Products.aspx[Controls>Controls.aspx];Added>Added.aspx[]", Outline(Get("tests/Markup.aspx")));
        }

        [Fact]
        public void MalformedFileFailsAndMissingFileRendersEmpty()
        {
            // A malformed file yields status 500 with the message. A missing file still renders
            // the menu with an empty list, giving "".
            Assert.Contains("Menu initialization failed.", Get("tests/File.aspx?method=XmlFile&file=Bad.xml", HttpStatusCode.InternalServerError));
            Assert.Equal("", Outline(Get("tests/File.aspx?method=XmlFile&file=NoSuch.xml")));
        }
        #endregion

        #region Helpers
        private string Get(string url, HttpStatusCode status = HttpStatusCode.OK)
        {
            HttpResponseMessage response = _client.GetAsync(url).Result;
            Assert.Equal(status, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Expects ASP.NET's rendering with id directly before value; on no match it returns "".
        /// </summary>
        private static string Field(string html, string id)
        {
            return Regex.Match(html, "id=\"" + id + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        // The rendered menu as "text>href[sub-entries]" entries, from the control's markup.
        private static string Outline(string html)
        {
            // Singleline lets "." cross lines. The lazy match ends at the first "</ul></div>",
            // where the outer list closes.
            string menu = Regex.Match(html, "<div id=\"expnav\">.*?</ul></div>", RegexOptions.Singleline).Value;
            // A raw "&" in an href, as in a query string, would make XElement.Parse throw.
            return string.Join(";", XElement.Parse(menu.Replace("&", "&amp;")).Element("ul").Elements("li").Select(li =>
                Entry(li.Element("a")) + "[" + string.Join(",", li.Elements("ul").Elements("li").Select(sub => Entry(sub.Element("a")))) + "]"));
        }

        // A rendered link, or a Link or SubLink of the menu file.
        private static string Entry(XElement a)
        {
            // Prefers the title attribute over the trimmed text. A missing href leaves nothing
            // after ">".
            return ((string)a.Attribute("title") ?? a.Value.Trim()) + ">" + (string)a.Attribute("href");
        }

        // The embedded resources that a page links, each told by the body its link answers with.
        private IEnumerable<string> Linked(string html)
        {
            Assembly control = typeof(global::MenuNavigator.MenuNavigator).Assembly;
            List<string> names = new List<string>();
            // Distinct fetches each resource once. The match keeps any path prefix and stops at a
            // quote, space or ")".
            foreach (string url in Regex.Matches(html, "(?:/\\w+)*/WebResource\\.axd\\?[^'\" )]+").Cast<Match>().Select(m => m.Value).Distinct())
            {
                HttpResponseMessage response = _client.GetAsync(url).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                byte[] body = response.Content.ReadAsByteArrayAsync().Result;
                // Single throws unless the body equals exactly one embedded resource.
                string name = control.GetManifestResourceNames().Single(n => ReadAll(control.GetManifestResourceStream(n)).SequenceEqual(body));
                // An extension missing from ContentTypes throws KeyNotFoundException, failing the
                // test.
                Assert.Equal(ContentTypes[Path.GetExtension(name)], response.Content.Headers.ContentType.MediaType);
                names.Add(name);
            }
            return names.OrderBy(n => n);
        }

        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            { ".css", "text/css" }, { ".js", "text/javascript" }, { ".gif", "image/gif" }
        };

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
        #endregion
    }
}

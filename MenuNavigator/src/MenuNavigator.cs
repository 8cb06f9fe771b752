/*
 * Renders a two-level drop-down navigation menu as an ASP.NET server control. During OnLoad, menu
 * items are read into the shared item collection from an XML link file or a site-map file,
 * depending on the chosen load method. OnPreRender registers the embedded stylesheet and jQuery,
 * then one script or stylesheet picked by drop-down mode and the slow-effect flag, and also builds
 * the arrow-image URL. RenderContents then writes nested ul/li markup from the collection using
 * that URL, the width and the three background colors. Most settings live in ViewState, with the
 * matching fields as defaults.
 */
namespace MenuNavigator
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml;

    #region Types declaration
    /// <summary>
    /// Chooses where OnLoad takes menu items from; for DeclarativeMakeup and None, OnLoad leaves
    /// Items as they already are.
    /// </summary>
    public enum InitializeMethod
    {
        XmlFile = 0,
        SiteMap = 1,
        DeclarativeMakeup = 2,
        None = 3
    };

    /// <summary>
    /// Chooses which embedded script or stylesheet OnPreRender registers to open submenus.
    /// </summary>
    public enum DropDownMode
    {
        OnHover = 0,
        OnClick = 1,
    }
    #endregion

    [DefaultProperty("Text"), ToolboxData("<{0}:MenuNavigator runat=server></{0}:MenuNavigator>")]
    public class MenuNavigator : WebControl
    {
        #region Data Members
        /// <summary>
        /// Defaults for the properties below; each getter returns its field unless ViewState holds
        /// a value.
        /// </summary>
        private InitializeMethod _emInitializeMethod = InitializeMethod.XmlFile;
        private string _sXmlFile = "MenuNavigator.xml";
        private string _sSiteMap = "SiteMap.xml";
        private int _iWidth = 170;
        private DropDownMode _emDropDownMode = DropDownMode.OnClick;
        private Color _cMenuColor = ColorTranslator.FromHtml("#2967C2");
        private Color _cParentMenuColor = Color.DimGray;
        private Color _cSubMenuColor = ColorTranslator.FromHtml("#EBEBEB");
        private bool _bSlowEffect = true;
        /// <summary>
        /// Holds the menu tree shared by the loaders, the Items property and RenderContents.
        /// </summary>
        private MenuItemCollection _Items = new MenuItemCollection();
        private SubMenuStyle _StaticMenuStyle = new SubMenuStyle();
        private SubMenuStyle _DynamicMenuStyle = new SubMenuStyle();
        private MenuItemStyle _StaticMenuItemStyle = new MenuItemStyle();
        private MenuItemStyle _DynamicMenuItemStyle = new MenuItemStyle();
        /// <summary>
        /// Set in OnPreRender and read in RenderContents, so it stays null until pre-render has
        /// run.
        /// </summary>
        private string _sBackgroundImage;
        #endregion

        #region Override methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Builds the tree from the flat element stream rather than from XML nesting: each Link
        /// becomes a top-level item, and each SubLink is added as a child of the most recent Link.
        /// A SubLink that comes before any Link would index position -1 and throw. OnLoad then
        /// replaces that error with its generic exception.
        /// </summary>
        private void InitializeByXml()
        {
            // Any items declared in markup are removed before loading, so the file fully replaces
            // them.
            _Items.Clear();

            XmlTextReader tr;
            // The configured name is resolved against the application through MapPathSecure, the
            // same mapping OnLoad uses to test that the file exists.
            tr = new XmlTextReader(MapPathSecure(_sXmlFile));
            tr.XmlResolver = null;

            try
            {
                while (tr.Read())
                {
                    if (tr.NodeType == XmlNodeType.Element)
                    {
                        if ((tr.Name == "Link") || (tr.Name == "SubLink"))
                        {
                            MenuItem item = new MenuItem();
                            // Missing title or href attributes give null Text or NavigateUrl,
                            // which RenderContents writes as empty.
                            item.Text = tr.GetAttribute("title"); // as there may be some xml elements we don't need we shouldn't check  if the value of (tr.Name == "Link" || tr.Name == "SubLink") is true in the first if directive 
                            item.NavigateUrl = tr.GetAttribute("href");
                            if (tr.Name == "Link")
                                _Items.Add(item);
                            else
                                _Items[_Items.Count - 1].ChildItems.Add(item);
                        }
                    }
                }
                tr.Close();
            }
            finally
            {
                if (tr != null)
                    tr.Dispose();
            }
        }


        /// <summary>
        /// Places each siteMapNode by its reader depth, with the root element at depth 0. A node at
        /// depth 1 goes into the top-level collection, and each extra level steps into the
        /// ChildItems of the last item one level up.
        /// </summary>
        private void InitializeBySiteMap()
        {
            _Items.Clear();

            XmlTextReader tr;
            tr = new XmlTextReader(MapPathSecure(_sSiteMap));
            tr.XmlResolver = null;
            try
            {
                while (tr.Read())
                {
                    // The name is checked before the node type, so closing siteMapNode tags are
                    // passed over.
                    if (tr.Name == "siteMapNode")
                    {
                        if (tr.NodeType == XmlNodeType.Element)
                        {
                            int iNodeDepth = tr.Depth;
                            //get data                                    
                            MenuItem item = new MenuItem();
                            item.Text = tr.GetAttribute("title");
                            item.NavigateUrl = tr.GetAttribute("url");
                            MenuItemCollection mic = _Items;
                            // Steps down depth - 1 levels. For depth 2, the test 2 > 1 succeeds
                            // once, so mic becomes the last top-level item's ChildItems, and then
                            // 1 > 1 stops the loop. For depth 1 the loop does not step at all. A
                            // node deeper than its predecessor allows, or one with no item above
                            // it, throws. Items below depth 2 are built but never rendered.
                            for (; iNodeDepth-- > 1; mic = mic[mic.Count - 1].ChildItems) { }
                            mic.Add(item);
                        }
                    }
                }

                tr.Close();
            }
            finally
            {
                if (tr != null)
                    tr.Dispose();
            }
        }

        private void InitializeByDeclarativeMakeup()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // If the selected file does not exist, no loader runs and any items already
                // present stay unchanged.
                if ((DataLoadMethod == InitializeMethod.XmlFile) && (File.Exists(MapPathSecure(XMLFileName))))
                {
                    InitializeByXml();
                }
                else if ((DataLoadMethod == InitializeMethod.SiteMap) && (File.Exists(MapPathSecure(SiteMapPath))))
                {
                    InitializeBySiteMap();
                }
                else if (DataLoadMethod == InitializeMethod.DeclarativeMakeup)
                {
                    InitializeByDeclarativeMakeup();
                }
            }
            catch (Exception)
            {
                throw new Exception("Menu initialization failed.");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            Type type = GetType();
            // Each resource is registered under the control type plus a fixed key and is checked
            // first. Several menus on one page therefore emit each link or script tag only once.
            string sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.Expnav.css");
            string sText = "<link rel='STYLESHEET' type='text/css' href='" + sUrl + "'/>\n";
            if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "Expnav.css"))
                Page.ClientScript.RegisterClientScriptBlock(type, "Expnav.css", sText);

            // jQuery is registered before the effect scripts below, so its tag comes first in the
            // page.
            sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.jquery-1.3.2.min.js");
            sText = "<script src=" + sUrl + " type=\"text/javascript\"></script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "jquery-1.3.2.min.js"))
                Page.ClientScript.RegisterClientScriptBlock(type, "jquery-1.3.2.min.js", sText);

            // Exactly one of four resources is added: SlowEffect.js or HoverEffect.css for hover,
            // and OnClickShowEffect.js or OnClick.js for click. The choice depends on
            // EnableSlowEffect.
            if (_emDropDownMode == DropDownMode.OnHover)
            {
                if (EnableSlowEffect)
                {
                    sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.SlowEffect.js");
                    sText = "<script src=" + sUrl + " type=\"text/javascript\"></script>";
                    if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "SlowEffect.js"))
                        Page.ClientScript.RegisterClientScriptBlock(type, "SlowEffect.js", sText);
                }
                else
                {
                    sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.HoverEffect.css");
                    sText = "<link rel='STYLESHEET' type='text/css' href='" + sUrl + "'/>\n";
                    if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "HoverEffect.css"))
                        Page.ClientScript.RegisterClientScriptBlock(type, "HoverEffect.css", sText);
                }
            }
            else
            {
                if (EnableSlowEffect)
                {
                    sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.OnClickShowEffect.js");
                    sText = "<script src=" + sUrl + " type=\"text/javascript\"></script>";
                    if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "OnClickShowEffect.js"))
                        Page.ClientScript.RegisterClientScriptBlock(type, "OnClickShowEffect.js", sText);
                }
                else
                {
                    sUrl = Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.OnClick.js");
                    sText = "<script src=" + sUrl + " type=\"text/javascript\"></script>";
                    if (!Page.ClientScript.IsClientScriptBlockRegistered(type, "OnClick.js"))
                        Page.ClientScript.RegisterClientScriptBlock(type, "OnClick.js", sText);
                }
            }

            // Builds a CSS background-image prefix that RenderContents places before the parent
            // color, for example "url(/WebResource.axd?...) #696969 no-repeat right 50%".
            _sBackgroundImage = "url(" + Page.ClientScript.GetWebResourceUrl(type, "MenuNavigator.bluaro.gif") + ") ";

            base.OnPreRender(e);
        }

        /// <summary>
        /// Writes a div containing one ul of top-level items. Leaf items get a plain colored link.
        /// Parent items get the arrow image on the parent color, plus a nested "subnav" ul of their
        /// direct children only.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write("<div id=\"expnav\">");
            // Uses the integer Width property in pixels, not the base control's Unit width.
            output.Write("<ul style=\"width:" + Width + "px\">");

            foreach (MenuItem item in _Items)
            {
                output.WriteLine("<li>");
                if (item.ChildItems.Count == 0)
                {
                    output.WriteLine("<a href=\"" + item.NavigateUrl + "\" " + "style=\"background: " + ColorTranslator.ToHtml(MenuBackgroundColor) + "\">");
                }
                else
                {
                    output.WriteLine("<a href=\"" + item.NavigateUrl + "\" " + "style=\"background: " + _sBackgroundImage + " " + ColorTranslator.ToHtml(ParentMenuBackgroundColor) + " no-repeat right 50%\">");
                }

                output.WriteLine(item.Text);
                if (item.ChildItems.Count != 0)
                    output.WriteLine("<!--[if gte IE 7]><!--></a><!--<![endif]--><!--[if lte IE 6]><table><tr><td><![endif]--><ul class=\"subnav\">");
                else
                    output.WriteLine("</a>");

                foreach (MenuItem childItem in item.ChildItems)
                {
                    output.WriteLine("<li style=\"width:" + Width + "px\">");
                    output.Write("<a href=\"" + childItem.NavigateUrl + "\" " + "style=\"background: " + ColorTranslator.ToHtml(SubmenuBackgroundColor) + "\">");
                    output.WriteLine(childItem.Text);
                    output.Write("</a>");
                    output.Write("</li>");
                }

                if (item.ChildItems.Count != 0)
                    output.WriteLine("</ul><!--[if lte IE 6]></td></tr></table></a><![endif]-->");
                output.WriteLine("</li>");
            }
            // WriteEndTag emits the closing tags for the ul and div opened at the start of this
            // method.
            output.WriteEndTag("ul");
            output.WriteEndTag("div");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Integer pixel width used for the top-level list and for each submenu item.
        /// </summary>
        [Localizable(true)]
        [Bindable(true)]
        [DefaultValue(170)]
        [Category("Appearance")]
        public int Width
        {
            get
            {
                // A ViewState value wins and is also copied into the field, so later reads agree
                // even without ViewState.
                if (this.ViewState["Width"] != null)
                {
                    _iWidth = (int)this.ViewState["Width"];
                }
                return _iWidth;
            }
            set
            {
                // The setter writes only ViewState, so a value set in code persists across
                // postbacks while ViewState is enabled.
                this.ViewState["Width"] = value;
            }
        }

        [DefaultValue("MenuNavigator.xml")]
        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public string XMLFileName
        {
            // A file path mapped through MapPathSecure in OnLoad and InitializeByXml, by default
            // MenuNavigator.xml.
            get
            {
                if (this.ViewState["XMLFileName"] != null)
                {
                    _sXmlFile = (string)this.ViewState["XMLFileName"];
                }
                return _sXmlFile;
            }
            set
            {
                this.ViewState["XMLFileName"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [DefaultValue("SiteMap.xml")]
        [Category("Appearance")]
        public string SiteMapPath
        {
            // A site-map file path used when DataLoadMethod is SiteMap, by default SiteMap.xml.
            get
            {
                if (this.ViewState["SiteMapPath"] != null)
                {
                    _sSiteMap = (string)this.ViewState["SiteMapPath"];
                }
                return _sSiteMap;
            }
            set
            {
                this.ViewState["SiteMapPath"] = value;
            }
        }

        [Bindable(true)]
        [DefaultValue("MenuNavigator.xml")]
        [Localizable(true)]
        [Category("Appearance")]
        public InitializeMethod DataLoadMethod
        {
            get
            {
                if (this.ViewState["InitializeMethod"] != null)
                {
                    // ViewState holds the enum value, and it is parsed back from its string form.
                    // For example, "SiteMap" gives InitializeMethod.SiteMap.
                    _emInitializeMethod = (InitializeMethod)Enum.Parse(typeof(InitializeMethod), this.ViewState["InitializeMethod"].ToString());
                }
                return _emInitializeMethod;
            }
            set
            {
                this.ViewState["InitializeMethod"] = value;
            }
        }

        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [Bindable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        [Category("Appearance")]
        public Color MenuBackgroundColor
        {
            // Background color for top-level items without children, written with
            // ColorTranslator.ToHtml as a hex or named color.
            get
            {
                if (this.ViewState["MenuColor"] != null)
                {
                    _cMenuColor = (Color)this.ViewState["MenuColor"];
                }
                return _cMenuColor;
            }
            set
            {
                this.ViewState["MenuColor"] = value;
            }
        }

        [DefaultValue("")]
        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public Color ParentMenuBackgroundColor
        {
            get
            {
                if (this.ViewState["ParentMenuColor"] != null)
                {
                    _cParentMenuColor = (Color)this.ViewState["ParentMenuColor"];
                }
                // Setting this to Color.Empty makes parent items use MenuBackgroundColor. The
                // default of DimGray keeps them distinct.
                if (_cParentMenuColor != Color.Empty)
                    return _cParentMenuColor;
                else
                    return MenuBackgroundColor;
            }
            set
            {
                this.ViewState["ParentMenuColor"] = value;
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Bindable(true)]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        public Color SubmenuBackgroundColor
        {
            // Background color for every submenu link.
            get
            {
                if (this.ViewState["SubmenuColor"] != null)
                {
                    _cSubMenuColor = (Color)this.ViewState["SubmenuColor"];
                }
                return _cSubMenuColor;
            }
            set
            {
                this.ViewState["SubmenuColor"] = value;
            }
        }

        [Bindable(true)]
        [DefaultValue("False")]
        [Category("Appearance")]
        [Localizable(true)]
        public bool EnableSlowEffect
        {
            // Stored only in its field and not in ViewState, so it must be set on each request,
            // for example from markup. Together with DropDownMode it picks the effect resource in
            // OnPreRender.
            get
            {
                return _bSlowEffect;
            }
            set
            {
                _bSlowEffect = value;
            }
        }

        [Category("Appearance")]
        [Bindable(true)]
        [Description("Menu Style applys to top level menu.")]
        [Localizable(true)]
        public SubMenuStyle StaticMenuStyle
        {
            get
            {
                return _StaticMenuStyle;
            }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public SubMenuStyle DynamicMenuStyle
        {
            get
            {
                return _DynamicMenuStyle;
            }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public MenuItemStyle StaticMenuItemStyle
        {
            get
            {
                return _StaticMenuItemStyle;
            }
        }

        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        public MenuItemStyle DynamicMenuItemStyle
        {
            get
            {
                return _DynamicMenuItemStyle;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Appearance")]
        public DropDownMode DropDownMode
        {
            get
            {
                // Also kept only in its field, with OnClick as the default. OnPreRender reads the
                // field directly.
                return _emDropDownMode;
            }
            set
            {
                _emDropDownMode = value;
            }
        }

        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        [Bindable(true)]
        public MenuItemCollection Items
        {
            // With InnerDefaultProperty persistence, markup can supply items as inner content. The
            // XML and site-map loaders clear and refill this same collection.
            get
            {
                return _Items;
            }
        }
        #endregion
    }
}

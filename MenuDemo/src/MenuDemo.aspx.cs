/*
 * Sets up a menu navigator control on each request and lets a button apply the mode and
 * slow-effect choices from a dropdown and checkbox.
 */
using System;

public class MenuDemo : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.DropDownList ddlDropDownMode;
    protected System.Web.UI.WebControls.CheckBox ckxSlowEffect;
    protected System.Web.UI.WebControls.Button btnApply;
    protected MenuNavigator.MenuNavigator mNavigator;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The list items are added only on first load so that postbacks don't duplicate them.
        if (!this.Page.IsPostBack)
        {
            ddlDropDownMode.Items.Add("OnClick");
            ddlDropDownMode.Items.Add("OnHover");
            ckxSlowEffect.Checked = true;
        }

        // These defaults run on every request; the click handler runs after Page_Load, so its
        // choices override them for that response only.
        mNavigator.Width = 130;
        mNavigator.EnableSlowEffect=true;
        mNavigator.DropDownMode = MenuNavigator.DropDownMode.OnHover;
        mNavigator.DataLoadMethod = MenuNavigator.InitializeMethod.XmlFile;

    }

    /// <summary>
    /// Each list item text must match a DropDownMode member name, or Enum.Parse throws.
    /// </summary>
    protected void btnApply_Click(object sender, EventArgs e)
    {
        // apply all the new settings
        mNavigator.DropDownMode = (MenuNavigator.DropDownMode)Enum.Parse(typeof(MenuNavigator.DropDownMode), ddlDropDownMode.SelectedValue);
        mNavigator.EnableSlowEffect = ckxSlowEffect.Checked;
    }
}

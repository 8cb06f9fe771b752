<%@ Page Language="C#" %>
<%@ Register Assembly="MenuNavigator" Namespace="MenuNavigator" TagPrefix="mn" %>
<script runat="server">
    // The query string names the loading method and its file.
    void Page_Load(object sender, EventArgs e)
    {
        mNavigator.DataLoadMethod = (global::MenuNavigator.InitializeMethod)Enum.Parse(typeof(global::MenuNavigator.InitializeMethod), Request.QueryString["method"]);
        mNavigator.XMLFileName = mNavigator.SiteMapPath = Request.QueryString["file"];
    }
</script>
<mn:MenuNavigator ID="mNavigator" runat="server" />

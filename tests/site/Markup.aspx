<%@ Page Language="C#" %>
<%@ Register Assembly="MenuNavigator" Namespace="MenuNavigator" TagPrefix="mn" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        mNavigator.DataLoadMethod = global::MenuNavigator.InitializeMethod.DeclarativeMakeup;
        mNavigator.Items.Add(new MenuItem("Added", null, null, "Added.aspx"));
    }
</script>
<mn:MenuNavigator ID="mNavigator" runat="server">
    <Items>
        <asp:MenuItem Text="Home" NavigateUrl="Default.aspx" />
        <asp:MenuItem Text="Products" NavigateUrl="Products.aspx">
            <asp:MenuItem Text="Controls" NavigateUrl="Controls.aspx" />
        </asp:MenuItem>
    </Items>
</mn:MenuNavigator>

<%@ Page Language="C#" Inherits="MenuDemo" %>
<%@ Register Assembly="MenuNavigator" Namespace="MenuNavigator" TagPrefix="mn" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>MenuNavigator demo</title>
</head>
<body>
    <form id="form1" runat="server">
        Drop-down mode: <asp:DropDownList ID="ddlDropDownMode" runat="server" />
        <asp:CheckBox ID="ckxSlowEffect" runat="server" Text="Slow effect" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
        <mn:MenuNavigator ID="mNavigator" runat="server" />
    </form>
</body>
</html>

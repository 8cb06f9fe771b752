<%@ Page Language="C#" %>
<%@ Register Assembly="MenuNavigator" Namespace="MenuNavigator" TagPrefix="mn" %>
<%-- Two menus in click mode, the first without and the second with the slow effect. --%>
<form runat="server">
<mn:MenuNavigator ID="mPlain" runat="server" EnableSlowEffect="false" />
<mn:MenuNavigator ID="mSlow" runat="server" EnableSlowEffect="true" />
</form>

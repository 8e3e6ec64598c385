<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.UserControlViewPage" %>
<form id="form1" runat="server"></form>

<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.StartPage" %>

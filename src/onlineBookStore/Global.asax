<%@ Application Codebehind="Global.asax.cs" Inherits="onlineBookStore.MvcApplication" Language="C#" %>

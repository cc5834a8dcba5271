<%@ Application Codebehind="Global.asax.cs" Inherits="OnlineBookStore.MvcApplication" Language="C#" %>

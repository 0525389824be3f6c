<%@ Application Codebehind="Global.asax.cs" Inherits="MelraDex.Web.RESTApi.WebApiApplication" Language="C#" %>

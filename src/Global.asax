<%@ Application Inherits="E_Commerce_Backoffice.MvcApplication" Language="C#" %>

<%@ Page Language="C#" AutoEventWireup="false" Codebehind="Home.aspx.cs" Inherits="Caltalor.Home" ValidateRequest="false" EnableViewState="false" %>

<%@ Page Language="C#" AutoEventWireup="false" Codebehind="TrackBackHandler.aspx.cs" Inherits="Caltalor.TrackBackHandler" ValidateRequest="false" %>

<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.ViewADQL" %>

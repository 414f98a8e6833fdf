<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.SkyPortal.QueryDistributed" %>

<%@ WebService Language="C#" Class="net.taltaza.SkyNode.NodeB" %>

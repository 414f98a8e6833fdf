<%@ Application Language="C#" Inherits="net.taltaza.QBuilder.Global" %>

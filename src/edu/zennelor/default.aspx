<%@ Page Language="C#" %>
<% Response.Redirect("SqlParser.aspx"); %>

<%@ WebService Class="net.taltaza.SkyPortal.Portal" %>

<%@ WebService Class="net.taltaza.SkyPortal.PortalJobs" %>

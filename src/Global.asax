<%@ Application Inherits="AnalyticsGadget.GadgetApplication" Language="C#" %>

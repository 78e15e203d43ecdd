<%-- Replacement of the address-verification web service (class in AddressVerification.cs), in the
     namespace of the console's proxy; AddressNamespaceModule routes the other namespace here too. --%>
<%@ WebService Language="C#" Class="ServiceHost.Address.AddressVerification, ServiceHost" %>

<%-- Replacement of the address-verification web service (class in AddressVerification.cs), in the
     namespace of the delivery program's proxy. --%>
<%@ WebService Language="C#" Class="ServiceHost.Address.AddressVerificationExample, ServiceHost" %>

<%-- Replacement of the delivery web service (class in DPService.cs, DeliverySaves.cs, DeliveryStore.cs). --%>
<%@ WebService Language="C#" Class="ServiceHost.Delivery.DPService, ServiceHost" %>

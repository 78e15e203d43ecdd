namespace CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI {
    using System.Web.Services;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DPServiceSoap", Namespace=DPService.WebServiceNamespace)]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    public class DPService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// XML namespace of the delivery web service: its binding, SOAP actions, request and response
        /// elements and the Authentication header all use it.
        /// </summary>
        public const string WebServiceNamespace = "http://services.example/webservices/";
        
        private Authentication authenticationValueField;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public DPService() {
            this.Url = global::CALBETEC.Mercury.Applications.AppDelivery.Properties.Settings.Default.AppDelivery_DeliveryWebAPI_DPService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public Authentication AuthenticationValue {
            get {
                return this.authenticationValueField;
            }
            set {
                this.authenticationValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "DoAutoAddressVerification", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DoAutoAddressVerification() {
            object[] results = this.Invoke("DoAutoAddressVerification", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "GetTaxCodeList", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetTaxCodeList() {
            object[] results = this.Invoke("GetTaxCodeList", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetTaxCodeList(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTaxCodeList", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetTaxCodeList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "IsAdvantagePresent", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAdvantagePresent() {
            object[] results = this.Invoke("IsAdvantagePresent", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "IsGPSDeviceLicensed", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsGPSDeviceLicensed() {
            object[] results = this.Invoke("IsGPSDeviceLicensed", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "IsRouteExists", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsRouteExists(System.DateTime deliveryDate, string routeName) {
            object[] results = this.Invoke("IsRouteExists", new object[] {
                        deliveryDate,
                        routeName});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIsRouteExists(System.DateTime deliveryDate, string routeName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsRouteExists", new object[] {
                        deliveryDate,
                        routeName}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndIsRouteExists(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadCompletedRoutes", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteDataset LoadCompletedRoutes(object[] routes, int completeInd) {
            object[] results = this.Invoke("LoadCompletedRoutes", new object[] {
                        routes,
                        completeInd});
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadCompletedRoutes(object[] routes, int completeInd, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadCompletedRoutes", new object[] {
                        routes,
                        completeInd}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteDataset EndLoadCompletedRoutes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadDriver", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DriverEmpDataset LoadDriver() {
            object[] results = this.Invoke("LoadDriver", new object[0]);
            return ((DriverEmpDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadDriver(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadDriver", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public DriverEmpDataset EndLoadDriver(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DriverEmpDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadEmp", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EmpDataset LoadEmp() {
            object[] results = this.Invoke("LoadEmp", new object[0]);
            return ((EmpDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadEmp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadEmp", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public EmpDataset EndLoadEmp(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((EmpDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadFailedDelivery", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FailedOrderDataset LoadFailedDelivery() {
            object[] results = this.Invoke("LoadFailedDelivery", new object[0]);
            return ((FailedOrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFailedDelivery(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFailedDelivery", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public FailedOrderDataset EndLoadFailedDelivery(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((FailedOrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadGPSData", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GPSDataset LoadGPSData(object[] routes) {
            object[] results = this.Invoke("LoadGPSData", new object[] {
                        routes});
            return ((GPSDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadGPSData(object[] routes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadGPSData", new object[] {
                        routes}, callback, asyncState);
        }
        
        /// <remarks/>
        public GPSDataset EndLoadGPSData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GPSDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadInProgressRouteSummary", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteSummaryDataset LoadInProgressRouteSummary(int storeID, System.DateTime date) {
            object[] results = this.Invoke("LoadInProgressRouteSummary", new object[] {
                        storeID,
                        date});
            return ((RouteSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadInProgressRouteSummary(int storeID, System.DateTime date, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadInProgressRouteSummary", new object[] {
                        storeID,
                        date}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteSummaryDataset EndLoadInProgressRouteSummary(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadItems", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemDataset LoadItems(object[] invoiceList) {
            object[] results = this.Invoke("LoadItems", new object[] {
                        invoiceList});
            return ((ItemDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadItems(object[] invoiceList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadItems", new object[] {
                        invoiceList}, callback, asyncState);
        }
        
        /// <remarks/>
        public ItemDataset EndLoadItems(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ItemDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadMainStore", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StoreDetailsDataset LoadMainStore() {
            object[] results = this.Invoke("LoadMainStore", new object[0]);
            return ((StoreDetailsDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadMainStore(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadMainStore", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public StoreDetailsDataset EndLoadMainStore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((StoreDetailsDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadNoteCodes", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public NoteCodeDataset LoadNoteCodes() {
            object[] results = this.Invoke("LoadNoteCodes", new object[0]);
            return ((NoteCodeDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadNoteCodes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadNoteCodes", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public NoteCodeDataset EndLoadNoteCodes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((NoteCodeDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrder", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrder(System.DateTime deliveryDate, int storeId, string orderId) {
            object[] results = this.Invoke("LoadOrder", new object[] {
                        deliveryDate,
                        storeId,
                        orderId});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrder(System.DateTime deliveryDate, int storeId, string orderId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrder", new object[] {
                        deliveryDate,
                        storeId,
                        orderId}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrder(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrderAllStore", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrderAllStore(object[] zones, System.DateTime deliveryDate, bool designOrders, string priorityIDList) {
            object[] results = this.Invoke("LoadOrderAllStore", new object[] {
                        zones,
                        deliveryDate,
                        designOrders,
                        priorityIDList});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrderAllStore(object[] zones, System.DateTime deliveryDate, bool designOrders, string priorityIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrderAllStore", new object[] {
                        zones,
                        deliveryDate,
                        designOrders,
                        priorityIDList}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrderAllStore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrderByOrderList", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrderByOrderList(string orders, System.DateTime deliveryDate, int storeId, bool designOrders) {
            object[] results = this.Invoke("LoadOrderByOrderList", new object[] {
                        orders,
                        deliveryDate,
                        storeId,
                        designOrders});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrderByOrderList(string orders, System.DateTime deliveryDate, int storeId, bool designOrders, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrderByOrderList", new object[] {
                        orders,
                        deliveryDate,
                        storeId,
                        designOrders}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrderByOrderList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrderByRoutes", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrderByRoutes(object[] routeList, System.DateTime deliveryDate, int storeId) {
            object[] results = this.Invoke("LoadOrderByRoutes", new object[] {
                        routeList,
                        deliveryDate,
                        storeId});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrderByRoutes(object[] routeList, System.DateTime deliveryDate, int storeId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrderByRoutes", new object[] {
                        routeList,
                        deliveryDate,
                        storeId}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrderByRoutes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrderByZone", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrderByZone(object[] zones, System.DateTime deliveryDate, int storeId, bool designOrders, string priorityIDList) {
            object[] results = this.Invoke("LoadOrderByZone", new object[] {
                        zones,
                        deliveryDate,
                        storeId,
                        designOrders,
                        priorityIDList});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrderByZone(object[] zones, System.DateTime deliveryDate, int storeId, bool designOrders, string priorityIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrderByZone", new object[] {
                        zones,
                        deliveryDate,
                        storeId,
                        designOrders,
                        priorityIDList}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrderByZone(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadOrderByZonesAndRoutes", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDataset LoadOrderByZonesAndRoutes(object[] zones, System.DateTime deliveryDate, int storeId, object[] routeList) {
            object[] results = this.Invoke("LoadOrderByZonesAndRoutes", new object[] {
                        zones,
                        deliveryDate,
                        storeId,
                        routeList});
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadOrderByZonesAndRoutes(object[] zones, System.DateTime deliveryDate, int storeId, object[] routeList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOrderByZonesAndRoutes", new object[] {
                        zones,
                        deliveryDate,
                        storeId,
                        routeList}, callback, asyncState);
        }
        
        /// <remarks/>
        public OrderDataset EndLoadOrderByZonesAndRoutes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadPriority", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PriorityDataSet LoadPriority() {
            object[] results = this.Invoke("LoadPriority", new object[0]);
            return ((PriorityDataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadPriority(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadPriority", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public PriorityDataSet EndLoadPriority(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PriorityDataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadRemoteDevices", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet LoadRemoteDevices() {
            object[] results = this.Invoke("LoadRemoteDevices", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadRemoteDevices(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadRemoteDevices", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndLoadRemoteDevices(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadRoute", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteDataset LoadRoute(object[] routes) {
            object[] results = this.Invoke("LoadRoute", new object[] {
                        routes});
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadRoute(object[] routes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadRoute", new object[] {
                        routes}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteDataset EndLoadRoute(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadRouteByStore", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteDataset LoadRouteByStore(int storeId, System.DateTime deliveryDate) {
            object[] results = this.Invoke("LoadRouteByStore", new object[] {
                        storeId,
                        deliveryDate});
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadRouteByStore(int storeId, System.DateTime deliveryDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadRouteByStore", new object[] {
                        storeId,
                        deliveryDate}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteDataset EndLoadRouteByStore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadSavedRouteSummary", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteSummaryDataset LoadSavedRouteSummary(int storeID, System.DateTime date, string orderNumber) {
            object[] results = this.Invoke("LoadSavedRouteSummary", new object[] {
                        storeID,
                        date,
                        orderNumber});
            return ((RouteSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadSavedRouteSummary(int storeID, System.DateTime date, string orderNumber, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadSavedRouteSummary", new object[] {
                        storeID,
                        date,
                        orderNumber}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteSummaryDataset EndLoadSavedRouteSummary(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadStop", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteStopDataset LoadStop(object[] routes) {
            object[] results = this.Invoke("LoadStop", new object[] {
                        routes});
            return ((RouteStopDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadStop(object[] routes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadStop", new object[] {
                        routes}, callback, asyncState);
        }
        
        /// <remarks/>
        public RouteStopDataset EndLoadStop(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RouteStopDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadStore", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StoreDataset LoadStore() {
            object[] results = this.Invoke("LoadStore", new object[0]);
            return ((StoreDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadStore(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadStore", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public StoreDataset EndLoadStore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((StoreDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadStoreDetails", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StoreDetailsDataset LoadStoreDetails(int storeId) {
            object[] results = this.Invoke("LoadStoreDetails", new object[] {
                        storeId});
            return ((StoreDetailsDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadStoreDetails(int storeId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadStoreDetails", new object[] {
                        storeId}, callback, asyncState);
        }
        
        /// <remarks/>
        public StoreDetailsDataset EndLoadStoreDetails(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((StoreDetailsDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadTruck", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TruckDataset LoadTruck() {
            object[] results = this.Invoke("LoadTruck", new object[0]);
            return ((TruckDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTruck(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTruck", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public TruckDataset EndLoadTruck(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TruckDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadTruckReturn", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TruckReturnDataset LoadTruckReturn(int storeId, System.DateTime date, string orderNumber) {
            object[] results = this.Invoke("LoadTruckReturn", new object[] {
                        storeId,
                        date,
                        orderNumber});
            return ((TruckReturnDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTruckReturn(int storeId, System.DateTime date, string orderNumber, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTruckReturn", new object[] {
                        storeId,
                        date,
                        orderNumber}, callback, asyncState);
        }
        
        /// <remarks/>
        public TruckReturnDataset EndLoadTruckReturn(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TruckReturnDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadTruckStop", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TruckStopDataset LoadTruckStop(int route) {
            object[] results = this.Invoke("LoadTruckStop", new object[] {
                        route});
            return ((TruckStopDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTruckStop(int route, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTruckStop", new object[] {
                        route}, callback, asyncState);
        }
        
        /// <remarks/>
        public TruckStopDataset EndLoadTruckStop(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TruckStopDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZone", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneDataset LoadZone() {
            object[] results = this.Invoke("LoadZone", new object[0]);
            return ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZone(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZone", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneDataset EndLoadZone(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZoneByID", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneDataset LoadZoneByID(object[] zones) {
            object[] results = this.Invoke("LoadZoneByID", new object[] {
                        zones});
            return ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZoneByID(object[] zones, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZoneByID", new object[] {
                        zones}, callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneDataset EndLoadZoneByID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZoneMIF", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneMIFDataset LoadZoneMIF(object[] zones) {
            object[] results = this.Invoke("LoadZoneMIF", new object[] {
                        zones});
            return ((ZoneMIFDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZoneMIF(object[] zones, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZoneMIF", new object[] {
                        zones}, callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneMIFDataset EndLoadZoneMIF(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneMIFDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZoneSummaryByDate", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneSummaryDataset LoadZoneSummaryByDate(System.DateTime date, string priorityIDList) {
            object[] results = this.Invoke("LoadZoneSummaryByDate", new object[] {
                        date,
                        priorityIDList});
            return ((ZoneSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZoneSummaryByDate(System.DateTime date, string priorityIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZoneSummaryByDate", new object[] {
                        date,
                        priorityIDList}, callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneSummaryDataset EndLoadZoneSummaryByDate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZoneSummaryStore", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneSummaryDataset LoadZoneSummaryStore(System.DateTime date, int storeId, string priorityIDList) {
            object[] results = this.Invoke("LoadZoneSummaryStore", new object[] {
                        date,
                        storeId,
                        priorityIDList});
            return ((ZoneSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZoneSummaryStore(System.DateTime date, int storeId, string priorityIDList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZoneSummaryStore", new object[] {
                        date,
                        storeId,
                        priorityIDList}, callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneSummaryDataset EndLoadZoneSummaryStore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneSummaryDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "LoadZoneType", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ZoneTypeDataset LoadZoneType() {
            object[] results = this.Invoke("LoadZoneType", new object[0]);
            return ((ZoneTypeDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadZoneType(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadZoneType", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public ZoneTypeDataset EndLoadZoneType(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneTypeDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "ModifyRouteAndTicketStatus", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ModifyRouteAndTicketStatus(int routeID, bool modifyData) {
            object[] results = this.Invoke("ModifyRouteAndTicketStatus", new object[] {
                        routeID,
                        modifyData});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginModifyRouteAndTicketStatus(int routeID, bool modifyData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ModifyRouteAndTicketStatus", new object[] {
                        routeID,
                        modifyData}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndModifyRouteAndTicketStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "Reroute", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Reroute(ref FailedOrderDataset reRoute, bool overWrite) {
            object[] results = this.Invoke("Reroute", new object[] {
                        reRoute,
                        overWrite});
            reRoute = ((FailedOrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReroute(FailedOrderDataset reRoute, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Reroute", new object[] {
                        reRoute,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndReroute(System.IAsyncResult asyncResult, out FailedOrderDataset reRoute) {
            object[] results = this.EndInvoke(asyncResult);
            reRoute = ((FailedOrderDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "RouteCompletedLoad", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RouteCompletedDataSet RouteCompletedLoad() {
            object[] results = this.Invoke("RouteCompletedLoad", new object[0]);
            return ((RouteCompletedDataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "SaveDeliveryStatus", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveDeliveryStatus(ref TruckStopDataset deliveryStatus, bool overWrite) {
            object[] results = this.Invoke("SaveDeliveryStatus", new object[] {
                        deliveryStatus,
                        overWrite});
            deliveryStatus = ((TruckStopDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveDeliveryStatus(TruckStopDataset deliveryStatus, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveDeliveryStatus", new object[] {
                        deliveryStatus,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSaveDeliveryStatus(System.IAsyncResult asyncResult, out TruckStopDataset deliveryStatus) {
            object[] results = this.EndInvoke(asyncResult);
            deliveryStatus = ((TruckStopDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "SaveRoute", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveRoute(ref RouteDataset routes, ref RouteStopDataset stops, bool overWrite) {
            object[] results = this.Invoke("SaveRoute", new object[] {
                        routes,
                        stops,
                        overWrite});
            routes = ((RouteDataset)(results[0]));
            stops = ((RouteStopDataset)(results[1]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveRoute(RouteDataset routes, RouteStopDataset stops, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveRoute", new object[] {
                        routes,
                        stops,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSaveRoute(System.IAsyncResult asyncResult, out RouteDataset routes, out RouteStopDataset stops) {
            object[] results = this.EndInvoke(asyncResult);
            routes = ((RouteDataset)(results[0]));
            stops = ((RouteStopDataset)(results[1]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "SaveTruckReturn", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveTruckReturn(ref TruckReturnDataset truckReturn, bool overWrite) {
            object[] results = this.Invoke("SaveTruckReturn", new object[] {
                        truckReturn,
                        overWrite});
            truckReturn = ((TruckReturnDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTruckReturn(TruckReturnDataset truckReturn, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTruckReturn", new object[] {
                        truckReturn,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSaveTruckReturn(System.IAsyncResult asyncResult, out TruckReturnDataset truckReturn) {
            object[] results = this.EndInvoke(asyncResult);
            truckReturn = ((TruckReturnDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "SaveZone", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveZone(ref ZoneDataset zone, bool overWrite) {
            object[] results = this.Invoke("SaveZone", new object[] {
                        zone,
                        overWrite});
            zone = ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveZone(ZoneDataset zone, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveZone", new object[] {
                        zone,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSaveZone(System.IAsyncResult asyncResult, out ZoneDataset zone) {
            object[] results = this.EndInvoke(asyncResult);
            zone = ((ZoneDataset)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(DPService.WebServiceNamespace + "UpdateOrderData", RequestNamespace=DPService.WebServiceNamespace, ResponseNamespace=DPService.WebServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateOrderData(ref OrderDataset orderData, bool overWrite) {
            object[] results = this.Invoke("UpdateOrderData", new object[] {
                        orderData,
                        overWrite});
            orderData = ((OrderDataset)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateOrderData(OrderDataset orderData, bool overWrite, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateOrderData", new object[] {
                        orderData,
                        overWrite}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndUpdateOrderData(System.IAsyncResult asyncResult, out OrderDataset orderData) {
            object[] results = this.EndInvoke(asyncResult);
            orderData = ((OrderDataset)(results[0]));
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(Namespace=DPService.WebServiceNamespace, IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace=DPService.WebServiceNamespace)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.832")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Authentication : System.Web.Services.Protocols.SoapHeader {
        
        private string usernameField;
        
        private string passwordField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void DoAutoAddressVerificationCompletedEventHandler(object sender, DoAutoAddressVerificationCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void GetTaxCodeListCompletedEventHandler(object sender, GetTaxCodeListCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void IsAdvantagePresentCompletedEventHandler(object sender, IsAdvantagePresentCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void IsGPSDeviceLicensedCompletedEventHandler(object sender, IsGPSDeviceLicensedCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void IsRouteExistsCompletedEventHandler(object sender, IsRouteExistsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadCompletedRoutesCompletedEventHandler(object sender, LoadCompletedRoutesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadDriverCompletedEventHandler(object sender, LoadDriverCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadEmpCompletedEventHandler(object sender, LoadEmpCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadFailedDeliveryCompletedEventHandler(object sender, LoadFailedDeliveryCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadGPSDataCompletedEventHandler(object sender, LoadGPSDataCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadInProgressRouteSummaryCompletedEventHandler(object sender, LoadInProgressRouteSummaryCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadItemsCompletedEventHandler(object sender, LoadItemsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadMainStoreCompletedEventHandler(object sender, LoadMainStoreCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadNoteCodesCompletedEventHandler(object sender, LoadNoteCodesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadOrderAllStoreCompletedEventHandler(object sender, LoadOrderAllStoreCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadOrderByOrderListCompletedEventHandler(object sender, LoadOrderByOrderListCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadOrderByRoutesCompletedEventHandler(object sender, LoadOrderByRoutesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadOrderByZoneCompletedEventHandler(object sender, LoadOrderByZoneCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void LoadOrderByZonesAndRoutesCompletedEventHandler(object sender, LoadOrderByZonesAndRoutesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DoAutoAddressVerificationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DoAutoAddressVerificationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetTaxCodeListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetTaxCodeListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Data.DataSet Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Data.DataSet)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsAdvantagePresentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsAdvantagePresentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsGPSDeviceLicensedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsGPSDeviceLicensedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsRouteExistsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsRouteExistsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadCompletedRoutesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadCompletedRoutesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RouteDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RouteDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadDriverCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadDriverCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public DriverEmpDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DriverEmpDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadEmpCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadEmpCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public EmpDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((EmpDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadFailedDeliveryCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadFailedDeliveryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public FailedOrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((FailedOrderDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadGPSDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadGPSDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GPSDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GPSDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadInProgressRouteSummaryCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadInProgressRouteSummaryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RouteSummaryDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RouteSummaryDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ItemDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ItemDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadMainStoreCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadMainStoreCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public StoreDetailsDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((StoreDetailsDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadNoteCodesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadNoteCodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public NoteCodeDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((NoteCodeDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadOrderAllStoreCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadOrderAllStoreCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrderDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadOrderByOrderListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadOrderByOrderListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrderDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadOrderByRoutesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadOrderByRoutesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrderDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadOrderByZoneCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadOrderByZoneCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrderDataset)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadOrderByZonesAndRoutesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadOrderByZonesAndRoutesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OrderDataset Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrderDataset)(this.results[0]));
            }
        }
    }
}

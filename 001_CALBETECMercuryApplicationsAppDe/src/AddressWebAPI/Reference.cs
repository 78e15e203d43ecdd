namespace CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI {
    using System;
    using System.Xml.Serialization;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/webservices/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.832")]
    public enum AddressMatchStatus {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Exact,
        
        /// <remarks/>
        Probable,
        
        /// <remarks/>
        MostProbable,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void GetCityStateByPostalCodeCompletedEventHandler(object sender, GetCityStateByPostalCodeCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void ValidateAddressAndAssignZoneCompletedEventHandler(object sender, ValidateAddressAndAssignZoneCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void ValidateAddressCompletedEventHandler(object sender, ValidateAddressCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void VerifyPostalCodeCompletedEventHandler(object sender, VerifyPostalCodeCompletedEventArgs e);
}

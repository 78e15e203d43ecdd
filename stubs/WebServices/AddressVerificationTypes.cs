// Replacement of the address-verification web service, written from the programs' calls: the
// types it exchanges, shaped as the programs' AddressWebAPI proxies read them. They carry no XML
// namespace of their own, so each service class answers them in its own namespace.
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ServiceHost.Address
{
    /// <summary>
    /// How well the address sent matched the reference table.
    /// </summary>
    public enum AddressMatchStatus
    {
        None,
        Exact,
        Probable,
        MostProbable,
    }

    /// <summary>
    /// The SOAP header the programs send their user name and password in. It is accepted as sent.
    /// </summary>
    public class Authentication : SoapHeader
    {
        public string Username;
        public string Password;
    }

    /// <summary>
    /// The answer of ValidateAddress: item 0 of AddressMatched is the address as sent, the
    /// candidates follow; NumberOfItems counts all the items.
    /// </summary>
    public class AddressResult
    {
        public AddressMatchStatus MatchStatus;
        public int NumberOfItems;
        [XmlArrayItem(IsNullable = false)]
        public MatchedAddress[] AddressMatched;
    }

    /// <summary>
    /// One address of an AddressResult, with its coordinates as text ("0.0" when it has none).
    /// </summary>
    public class MatchedAddress
    {
        public string FirmName;
        public string AddressLine1;
        public string AddressLine2;
        public string City;
        public string State;
        public string PostalCode;
        public string Country;
        public string Latitude;
        public string Longitude;
    }

    /// <summary>
    /// A city and state that a postal code belongs to.
    /// </summary>
    public class CityState
    {
        public string CityName;
        public string StateName;
        public string PostalCode;
    }
}

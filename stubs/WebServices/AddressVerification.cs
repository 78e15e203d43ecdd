// Replacement of the address-verification web service, written from the programs' calls: looks
// addresses up in its own reference table Address of the host's data file. The same service is
// answered in the two XML namespaces of the programs' proxies (see AddressNamespaceModule).
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace ServiceHost.Address
{
    /// <summary>
    /// The web methods of the address service. The reference table is read once from the data
    /// file; postal codes compare without case and spaces, a code sent matching every code that
    /// begins with it; streets, cities and states compare without case.
    /// </summary>
    public abstract class AddressVerificationBase : WebService
    {
        private const string NoCoordinate = "0.0";

        private static DataSet _data;
        private static readonly object _dataLock = new object();

        /// <summary>
        /// The Authentication SOAP header of the current call.
        /// </summary>
        public Authentication AuthenticationValue;

        /// <summary>
        /// Verifies an address. The rows of the same postal code, or of the same city and state,
        /// are the candidates; those of them with the same street are the matches. One match is
        /// Exact, several are Probable; without a match all candidates are returned as Probable;
        /// with no candidate only the address as sent is returned (None). Every item carries the
        /// firm name that was sent. An unknown postal code is a SOAP fault.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public AddressResult ValidateAddress(string firmName, string addressLine1, string addressLine2, string city, string state, string postalCode, string country, bool upgradeToMostProbableMatch)
        {
            string postal = PostalKey(postalCode);
            string street = Key(addressLine1 + " " + addressLine2);
            DataRow[] rows = RowsByPostalCode(postal);
            if (postal.Length > 0 && rows.Length == 0)
            {
                throw PostalCodeFault(postalCode);
            }

            List<DataRow> candidates = new List<DataRow>();
            List<DataRow> matches = new List<DataRow>();
            foreach (DataRow row in Addresses())
            {
                bool samePostalCode = postal.Length > 0 && Array.IndexOf(rows, row) >= 0;
                bool samePlace = Key(city).Length > 0 && Key(Text(row, "City")) == Key(city)
                    && (Key(state).Length == 0 || Key(Text(row, "State")) == Key(state));
                if (samePostalCode || samePlace)
                {
                    candidates.Add(row);
                    if (Key(Text(row, "Street")) == street)
                    {
                        matches.Add(row);
                    }
                }
            }

            AddressResult result = new AddressResult();
            List<DataRow> found;
            if (matches.Count > 0)
            {
                found = matches;
                result.MatchStatus = matches.Count == 1 ? AddressMatchStatus.Exact : AddressMatchStatus.Probable;
            }
            else
            {
                found = candidates;
                result.MatchStatus = candidates.Count > 0 ? AddressMatchStatus.Probable : AddressMatchStatus.None;
            }

            List<MatchedAddress> items = new List<MatchedAddress>();
            MatchedAddress sent = new MatchedAddress();
            sent.FirmName = firmName;
            sent.AddressLine1 = addressLine1;
            sent.AddressLine2 = addressLine2;
            sent.City = city;
            sent.State = state;
            sent.PostalCode = postalCode;
            sent.Country = country;
            sent.Latitude = NoCoordinate;
            sent.Longitude = NoCoordinate;
            items.Add(sent);
            foreach (DataRow row in found)
            {
                MatchedAddress item = new MatchedAddress();
                item.FirmName = firmName;
                item.AddressLine1 = Text(row, "Street");
                item.AddressLine2 = string.Empty;
                item.City = Text(row, "City");
                item.State = Text(row, "State");
                item.PostalCode = Text(row, "PostalCode");
                item.Country = Text(row, "Country");
                item.Latitude = Text(row, "Latitude").Length > 0 ? Text(row, "Latitude") : NoCoordinate;
                item.Longitude = Text(row, "Longitude").Length > 0 ? Text(row, "Longitude") : NoCoordinate;
                items.Add(item);
            }
            result.AddressMatched = items.ToArray();
            result.NumberOfItems = result.AddressMatched.Length;
            return result;
        }

        /// <summary>
        /// The cities and states of the postal codes that begin with the code sent (a whole code
        /// or a three-digit prefix), once each. An unknown postal code is a SOAP fault.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public CityState[] GetCityStateByPostalCode(string postalCode, string country)
        {
            List<CityState> list = new List<CityState>();
            List<string> seen = new List<string>();
            foreach (DataRow row in RowsByPostalCode(PostalKey(postalCode)))
            {
                string key = Key(Text(row, "City")) + "|" + Key(Text(row, "State")) + "|" + PostalKey(Text(row, "PostalCode"));
                if (!seen.Contains(key))
                {
                    seen.Add(key);
                    CityState cityState = new CityState();
                    cityState.CityName = Text(row, "City");
                    cityState.StateName = Text(row, "State");
                    cityState.PostalCode = Text(row, "PostalCode");
                    list.Add(cityState);
                }
            }
            if (list.Count == 0)
            {
                throw PostalCodeFault(postalCode);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The postal codes that begin with the code sent, once each, as strings. An unknown
        /// postal code is a SOAP fault.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public object[] VerifyPostalCode(string postalCode, string country)
        {
            List<object> list = new List<object>();
            foreach (DataRow row in RowsByPostalCode(PostalKey(postalCode)))
            {
                if (!list.Contains(Text(row, "PostalCode")))
                {
                    list.Add(Text(row, "PostalCode"));
                }
            }
            if (list.Count == 0)
            {
                throw PostalCodeFault(postalCode);
            }
            return list.ToArray();
        }

        #region Private functions

        /// <summary>
        /// The rows of the reference table, read from the data file on first use.
        /// </summary>
        private static DataRow[] Addresses()
        {
            lock (_dataLock)
            {
                if (_data == null)
                {
                    DataSet data = new DataSet("ServiceData");
                    DataTable table = data.Tables.Add("Address");
                    foreach (string column in new string[] { "Street", "City", "State", "PostalCode", "Country", "Latitude", "Longitude" })
                    {
                        table.Columns.Add(column, typeof(string));
                    }
                    ServiceData.Fill(data);
                    _data = data;
                }
                return _data.Tables["Address"].Select();
            }
        }

        /// <summary>
        /// The rows whose postal code begins with the given key; none for an empty key.
        /// </summary>
        private static DataRow[] RowsByPostalCode(string postal)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in Addresses())
            {
                if (postal.Length > 0 && PostalKey(Text(row, "PostalCode")).StartsWith(postal, StringComparison.Ordinal))
                {
                    rows.Add(row);
                }
            }
            return rows.ToArray();
        }

        private static string Text(DataRow row, string column)
        {
            return row.IsNull(column) ? string.Empty : ((string)row[column]).Trim();
        }

        /// <summary>
        /// Text compared without case and with single spaces.
        /// </summary>
        private static string Key(string text)
        {
            return text == null ? string.Empty : string.Join(" ", text.ToUpperInvariant().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// A postal code compared without case and spaces ("k1a 0b1" is "K1A0B1").
        /// </summary>
        private static string PostalKey(string postalCode)
        {
            return Key(postalCode).Replace(" ", string.Empty);
        }

        /// <summary>
        /// The SOAP fault for a postal code that the table does not hold; the message is also the
        /// text of its detail element, which the programs read.
        /// </summary>
        private SoapException PostalCodeFault(string postalCode)
        {
            string message = string.Format("Postal code '{0}' is not valid.", postalCode);
            XmlDocument document = new XmlDocument();
            XmlNode detail = document.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            XmlNode error = document.CreateElement("Error");
            error.InnerText = message;
            detail.AppendChild(error);
            return new SoapException(message, SoapException.ClientFaultCode, Context.Request.Url.AbsoluteUri, detail);
        }

        #endregion
    }

    /// <summary>
    /// The address service in the namespace of the console's proxy.
    /// </summary>
    [WebService(Namespace = "http://calvolor.com/webservices/")]
    [WebServiceBinding(Name = "AddressVerificationServiceSoap")]
    public class AddressVerification : AddressVerificationBase
    {
    }

    /// <summary>
    /// The address service in the namespace of the delivery program's proxy.
    /// </summary>
    [WebService(Namespace = "http://services.example/webservices/")]
    [WebServiceBinding(Name = "AddressVerificationServiceSoap")]
    public class AddressVerificationExample : AddressVerificationBase
    {
    }
}

// Tests of the delivery program's AddressVerificationWorker against the address service of ServiceHost.
using CALBETEC.Mercury.Applications.AppDelivery;
using Xunit;

namespace AppDelivery.Tests
{
    [Collection("Services")]
    public class AddressVerificationWorkerTests
    {
        [Fact]
        public void VerifyAddress_PostalCodeTheServiceDoesNotKnow_ReportsTheServiceFaultText()
        {
            // A Canadian-style code goes straight to ValidateAddress; the service answers a code it
            // does not hold with a SOAP fault, whose detail text the worker hands back as the error.
            Address address = new Address();
            address.Address1 = "1 Nowhere Rd";
            address.City = "Nowhere";
            address.State = "ON";
            address.PostalCode = "x9x 9x9";
            address.Country = "Canada";
            WorkerReply reply = new WorkerReply();

            new AddressVerificationWorker().VerifyAddress(address, null, reply.Callback);

            reply.Wait();
            Assert.False(reply.Success);
            Assert.Contains("X9X 9X9", reply.Error.Description);
            Assert.Null(reply.Data[0]);
        }
    }
}

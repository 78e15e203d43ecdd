/*
 * Two plain structs with public fields and no behavior hold payment result data; as value types
 * they are copied whenever assigned or passed.
 */
namespace CALBETEC.Mercury.Components.OrderEntry
{
    #region Payment result structures

    public struct AllocatedPayments
    {
        public int TicketID;
        /// <summary>
        /// Being decimal, this adds values such as 0.10 exactly, without binary rounding.
        /// </summary>
        public decimal Amt;
    }

    public struct SaveSaleResp
    {
        public int ID;
        public int POSTransactionID;
        public int StoreID;
        public int Response;
        public string ticketIDsForPrintingXML;
        public bool isCreditCardProcessingRequired;
        public bool isDebitCardProcessingRequired;
        public bool isGiftCardProcessingRequired;
        public string creditCardResponsesXML;
    }

    #endregion
}

/*
 * Holds one document's identity, amounts, currency and customer contact together with its payment
 * id and link, and fills placeholders in text from the document's fields.
 */
using System;
using System.Text;

namespace dalriRaPSPLinks.Models
{
    public class DocumentEntity
    {
        private bool _paymentLinkSet = false;
        public int? DocumentId { get; set; }
        public DateTime? DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentNote { get; set; }
        public decimal? DocumentValue{ get; set; }
        public string DocumentCurrency { get; set; }
        public decimal? DocumentValuePLN { get; set; }
        public string CustomerFullName { get; set; }
        public string CustomerEmail { get; set; }
        public bool PaymentLinkSet {
            get { return _paymentLinkSet; }
            set
            {
                // Clearing the flag also blanks PaymentId and PaymentLink, so an unset document
                // keeps no stale payment data; setting it true leaves both as they are.
                if(!value)
                {
                    PaymentId = "";
                    PaymentLink = "";
                }

                _paymentLinkSet = value; }
        }
        public string PaymentId { get; set; }
        public string PaymentLink { get; set; }

        /// <summary>
        /// Replaces every {DocumentId}, {DocumentNumber} and {DocumentNote} token with that field,
        /// or an empty string when null; e.g. "Invoice {DocumentNumber}" with number FV/1 gives
        /// "Invoice FV/1".
        /// </summary>
        public static string DecodeParams(string input, DocumentEntity d)
        {
            StringBuilder sb = new StringBuilder(input);
            sb.Replace("{DocumentId}", d.DocumentId != null ? d.DocumentId.ToString() : "");
            sb.Replace("{DocumentNumber}", d.DocumentNumber ?? "");
            sb.Replace("{DocumentNote}", d.DocumentNote ?? "");

            return sb.ToString();
        }
    }
}

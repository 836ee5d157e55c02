namespace dalriRaPSPLinks.Models.XML
{
    /// <summary>
    /// An invoicing system: its database and the SQL that reads documents and writes payment links.
    /// </summary>
    public class SystemNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ConnectionString { get; set; }
        public string GetDocuments { get; set; }
        public string SetPaymentLink { get; set; }
        public string RemovePaymentLink { get; set; }
    }
}

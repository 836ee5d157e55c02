/*
 * Contract for a payment provider: create a payment for a document, and report the configuration
 * parameters it expects.
 */
using dorvaRel.Helpers.Classes.Collections;
using dalriRaPSPLinks.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace dalriRaPSPLinks
{
    public interface IPSPService
    {
        Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox);
        List<SerializableKeyValuePair> GetConfigParams();
    }
}

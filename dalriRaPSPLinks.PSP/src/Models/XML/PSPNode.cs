/*
 * Describes a payment provider by numeric id and name, with a list of string pairs that starts
 * empty.
 */
using System;
using System.Collections.Generic;

namespace dalriRaPSPLinks.Models.XML
{
    public class PSPNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Tuple<string, string>> ConfigParams { get; set; } = new List<Tuple<string, string>>();
    }
}

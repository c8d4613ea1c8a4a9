/*
 * Holds one application record from license JSON: its keys, name, description, type and
 * requirement list, filled by Json.NET through matching names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYLATRO.Wawi.License.Contracts.Model
{
    public class Application
    {
        public int kApplication { get; set; }

        public int kApplicationMain { get; set; }

        public string cName { get; set; }

        public string cDescription { get; set; }

        public string cType { get; set; }

        public List<Requirement> oRequirements { get; set; }
    }
}

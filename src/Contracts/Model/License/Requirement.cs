/*
 * One key and value pair attached to a license or an application.
 */
namespace CYLATRO.Wawi.License.Contracts.Model
{
    public class Requirement
    {
        public string cKey { get; set; }

        public string cValue { get; set; }
    }
}

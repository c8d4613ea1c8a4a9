/*
 * Holds one shared text constant for a wrong-token message.
 */
using CYLATRO.Wawi.License.Contracts;

namespace CYLATRO.Wawi.License.Contracts
{
    public class Constants
    {
        /// <summary>
        /// As a const, callers embed this value when compiled.
        /// </summary>
        public const string WrongTokenMsg = "falsches Token";
    }
}

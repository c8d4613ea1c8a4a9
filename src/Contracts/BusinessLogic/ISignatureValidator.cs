/*
 * Checks a signature over a byte array and returns the result.
 */
namespace CYLATRO.Wawi.License.Contracts.BusinessLogic
{
    public interface ISignatureValidator
    {
        bool Verify(byte[] data, byte[] signature);
    }
}

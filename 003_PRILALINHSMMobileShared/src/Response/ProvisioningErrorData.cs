/*
 * Holds a provisioning failure's message and its integer error code.
 */
namespace PRILALIN.HSM.Mobile.Shared.Response
{
    public class ProvisioningErrorData
    {
        public string Message { get; set; }
        public int ErrorCode { get; set; }
    }
}

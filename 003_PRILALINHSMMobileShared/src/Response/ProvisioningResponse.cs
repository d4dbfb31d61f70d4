/*
 * Wraps a provisioning outcome as success data or error data, with Success telling which one is
 * set. Passing success data sets Success true; passing error data, or a message and code, sets it
 * false.
 */
namespace PRILALIN.HSM.Mobile.Shared.Response
{
    public class ProvisioningResponse
    {
        /// <summary>
        /// Leaves Success false and both SuccessData and ErrorData null until set.
        /// </summary>
        public ProvisioningResponse()
        {
        }

        public ProvisioningResponse(ProvisioningSuccessData data)
        {
            Success = true;
            SuccessData = data;
        }

        public ProvisioningResponse(ProvisioningErrorData data)
        {
            Success = false;
            ErrorData = data;
        }

        public ProvisioningResponse(string message, int errorCode)
        {
            Success = false;
            ErrorData = new ProvisioningErrorData() { Message = message, ErrorCode = errorCode };
        }

        public bool Success { get; set; }
        public ProvisioningSuccessData SuccessData { get; set; }
        public ProvisioningErrorData ErrorData { get; set; }
    }
}

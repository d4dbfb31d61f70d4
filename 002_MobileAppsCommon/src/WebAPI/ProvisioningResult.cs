namespace MobileApps.Common.WebAPI
{
    public class ProvisioningResult
    {
        public bool Success { get; set; }
        /// <summary>
        /// 0 when the server sent no error data.
        /// </summary>
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

/*
 * Request carrying the username to validate, set through the constructor.
 */
namespace MobileApps.Common.Models.ContainerApp
{
    public class ValidateLoginApiRequest
    {
        public string Username { get; set; }

        public ValidateLoginApiRequest (string username)
        {
            Username = username;
        }
    }
}

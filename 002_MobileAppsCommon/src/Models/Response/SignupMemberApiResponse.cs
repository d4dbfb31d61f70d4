/*
 * Has no fields of its own, only the base Errors and Success.
 */
using Newtonsoft.Json;


namespace MobileApps.Common.Models.Response
{
    public class SignupMemberApiResponse : AppResponseBase
    {  
    }
}

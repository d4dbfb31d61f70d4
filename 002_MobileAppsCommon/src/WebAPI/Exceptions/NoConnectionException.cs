/*
 * Signals that the server couldn't be reached, under error code 10001, with the network status
 * that was reported or UnknownError when there was none.
 */
namespace MobileApps.Common.WebAPI.Exceptions
{
    public class NoConnectionException : MobileAppsException
    {
        public NoConnectionException()
            :base("Es konnte keine Verbindung mit dem Server hergestellt werden!", 10001)
        {
            // Used when the HTTP failure carried no WebException status.
            Status = System.Net.WebExceptionStatus.UnknownError;
        }

        public NoConnectionException(System.Net.WebExceptionStatus status)
            : base($"Es konnte keine Verbindung mit dem Server hergestellt werden! Der gemeldete Fehler war '{status}'", 10001)
        {
            Status = status;
        }

        public System.Net.WebExceptionStatus Status { get; private set; }
    }
}

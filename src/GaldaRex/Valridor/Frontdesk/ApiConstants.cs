using System.Configuration;

namespace GaldaRex.Valridor.Frontdesk
{
    public static class ApiConstants
    {
        /// <summary>
        /// The local web interface listens on this port and checks this header name for the key
        /// value. The key is the appSettings value "ApiSecurityValue" of the program's config file;
        /// without it the placeholder stays.
        /// </summary>
        public const int API_PORTNUMBER = 9000;
        public const string API_SECURITY_HEADER = "X-Api-Key";
        public static readonly string API_SECURITY_VALUE = ConfigurationManager.AppSettings["ApiSecurityValue"] ?? "YOUR-API-KEY";
    }
}

namespace GaldaRex.Valridor.Frontdesk
{
    public static class ApiConstants
    {
        /// <summary>
        /// The local web interface listens on this port and checks this header name for the key
        /// value.
        /// </summary>
        public const int API_PORTNUMBER = 9000;
        public const string API_SECURITY_HEADER = "X-Api-Key";
        public const string API_SECURITY_VALUE = "YOUR-API-KEY";
    }
}

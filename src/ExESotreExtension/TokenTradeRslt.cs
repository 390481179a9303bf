/*
 * Status strings for trade results; success and notEnoughToken equal the "ok" and "not enough
 * token" literals that the shop methods return.
 */
namespace ExESotreExtension
{
    public class TokenTradeRslt
    {
        public const string success = "ok";
        public const string noNetwork = "no network";
        public const string notEnoughToken = "not enough token";
        public const string timeOut = "time out";
        public const string alignFaild = "align faild";
        public const string uploadedFaild = "uploaded Faild";
        public const string unknowError = "unknow Error";
    }
}

// Stands in for the app's web-service proxy AgPDWebService (licence, trial, payment and log records):
// its server can't be reached, so every call fails (see WebServiceProxy).
namespace BeamAnalysisGlobal.alvaNixWebServer
{
    public class AgPDWebService : WebServiceProxy
    {
        /// <summary>
        /// The TYPE of a server record. The values are kept apart from the TYPE numbers the app writes literally.
        /// </summary>
        public enum DatabaseDataIndex
        {
            DAILYPING = 2,
            REGISTRATION = 5,
            INAPPPURCHASE = 8,
            ERRORLOG = 9,
            ARCHIVELOG = 10,
            NOTIFICATIONS = 12,
            NOTIFICATIONSREAD = 13,
            BROADCASTMSG = 14
        }
    }
}

// Stands in for the app's web-service proxy ElreTixWebService (free-trial campaign records):
// its server can't be reached, so every call fails (see WebServiceProxy).
namespace BeamAnalysisGlobal.alvaNixWebServer
{
    public class ElreTixWebService : WebServiceProxy
    {
    }
}

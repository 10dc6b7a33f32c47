// Stands in for the generated SOAP proxy base of the app's web services (BeamAnalysisGlobal.alvaNixWebServer):
// the licence and data server they talk to can't be reached, so every call fails as a call to an
// unreachable server does, with a WebException of status ConnectFailure. Nothing here ever grants anything.
using System.ComponentModel;
using System.Net;

namespace BeamAnalysisGlobal.alvaNixWebServer
{
    public abstract class WebServiceProxy : Component
    {
        private static WebException Unreachable()
        {
            return new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
        }

        public string ServerDate() => throw Unreachable();

        public string[] ReadTableRow(string database, string table, int columnCount, string[] columns, string[] values,
            string[] setColumns, string[] setValues, bool flag, string extra) => throw Unreachable();

        public string ReadTableValue(string database, string table, string column, string[] columns, string[] values,
            string[] setColumns, string[] setValues, bool flag, string extra) => throw Unreachable();

        public string[] ReadTableColumn(string database, string table, string column, string[] columns, string[] values,
            bool flag, bool distinct, string[] exclude) => throw Unreachable();

        public bool WriteTable(string database, string table, string[] columns, string[] values, int[] keyColumns,
            bool flag, bool autoIndex, string indexColumn, bool stampDate, string dateColumn) => throw Unreachable();

        public bool UpdateTable(string database, string table, string[] columns, string[] values,
            string[] setColumns, string[] setValues, bool stampDate, string dateColumn) => throw Unreachable();

        public bool IsTableRecordUnique(string table, string[] columns, string[] values, bool flag) => throw Unreachable();
    }
}

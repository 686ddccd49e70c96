/*
 * Builds empty DataTable schemas that connectors fill and the rest of the program reads by column
 * name. There is a users table whose fingers, faces and palms cells each hold a nested table, a
 * fingerprint table, an event-log table and a text-template table. Each call returns a new table,
 * so callers never share rows.
 */
namespace AccessUtils
{
    using System;
    using System.Data;

    /// <summary>
    /// Tables in which the device connectors hand their data to the access-control program
    /// </summary>
    public class AccessUtils
    {
        /// <summary>
        /// People read from a device
        /// </summary>
        public static DataTable GenerateUserInformationTable()
        {
            DataTable table = new DataTable("users");
            // Renaming a column breaks every reader that indexes by name, such as the example's
            // person["enrollNumber"].
            table.Columns.Add("enrollNumber", typeof(String));
            table.Columns.Add("cardnumber", typeof(String));
            table.Columns.Add("name", typeof(String));
            table.Columns.Add("privilege", typeof(Int32));
            // A row that never sets this column holds DBNull, and a direct cast of that to bool
            // throws.
            table.Columns.Add("enabled", typeof(Boolean));
            table.Columns.Add("group", typeof(String));
            // Each person's cell can carry a whole table, for example one built by
            // GenerateFingerTable, so fingerprints stay grouped with their owner.
            table.Columns.Add("fingers", typeof(DataTable));
            table.Columns.Add("hasAccess", typeof(Boolean));
            table.Columns.Add("cardCustomID", typeof(Int32));
            table.Columns.Add("faces", typeof(DataTable));
            table.Columns.Add("palms", typeof(DataTable));
            return table;
        }

        /// <summary>
        /// Fingerprints of one person
        /// </summary>
        public static DataTable GenerateFingerTable()
        {
            DataTable table = new DataTable("fingers");
            table.Columns.Add("fingerID", typeof(Int32));
            table.Columns.Add("template", typeof(String));
            table.Columns.Add("size", typeof(String));
            // The raw template sits next to its text form in template; size is kept as text, not
            // as a number.
            table.Columns.Add("templateBytes", typeof(Byte[]));
            return table;
        }

        /// <summary>
        /// Event log of a device
        /// </summary>
        public static DataTable GenerateGeneralLogTable()
        {
            DataTable table = new DataTable("logs");
            table.Columns.Add("enrollNumber", typeof(String));
            table.Columns.Add("verifyMode", typeof(Int32));
            table.Columns.Add("workCode", typeof(Int32));
            table.Columns.Add("inOut", typeof(Int32));
            table.Columns.Add("workDate", typeof(DateTime));
            table.Columns.Add("cardno", typeof(String));
            table.Columns.Add("reader", typeof(Int32));
            table.Columns.Add("inOut1", typeof(Int32));
            return table;
        }

        /// <summary>
        /// Fingerprint templates as text
        /// </summary>
        public static DataTable GenerateFingerStrTable()
        {
            DataTable table = new DataTable("fingerStr");
            table.Columns.Add("cardnumber", typeof(String));
            table.Columns.Add("template", typeof(String));
            table.Columns.Add("uid", typeof(String));
            return table;
        }
    }
}

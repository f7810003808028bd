/*
 * Loads the database file named by the first argument, prints each table's name, column names and
 * rows as tab-separated lines, then saves the database to the path in the third argument.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using CCExportDbHandler;

namespace Example {
    /// <summary>
    /// Example.exe DATABASE XMLFOLDER OUTPUT: loads an exported database, prints its tables and saves it again.
    /// </summary>
    class Program {
        static void Main(string[] args) {
            // The callback reads the text of any file the database asks for by name from the
            // folder in the second argument.
            var database = new CCExportDatabase(File.ReadAllBytes(args[0]), file => File.ReadAllText(Path.Combine(args[1], file)));
            foreach (DataTable table in database.GetDataSet().Tables) {
                Console.WriteLine(table.TableName);
                Console.WriteLine(string.Join("\t", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
                foreach (DataRow row in table.Rows) {
                    Console.WriteLine(string.Join("\t", row.ItemArray));
                }
                Console.WriteLine();
            }
            database.saveData(args[2]);
        }
    }
}

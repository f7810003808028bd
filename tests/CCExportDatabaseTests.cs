/*
 * Checks CCExportDatabase against a two-table database built in memory. The tests read it through
 * GetDataSet and compare columns, type codes and rows. They write it back with saveData and
 * compare the bytes, and they feed it an input shorter than its header. Unit's column names come
 * from the XML that the loader callback returns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CCExportDbHandler;
using Xunit;

namespace Tests {
    public class CCExportDatabaseTests {
        const string UnitXml = "<?xml version=\"1.0\"?><Unit><header>units</header><parameters>"
            + "<ID>int</ID><Name>string</Name><Speed>float</Speed><Armed>bool</Armed><Model>mesh</Model><Crew>bool</Crew></parameters></Unit>";

        /// <summary>
        /// Writes cells in order: a string as its int length and then its ASCII bytes, a float as 4
        /// bytes, and any other value unboxed as int, so "Max" takes 4 + 3 = 7 bytes.
        /// </summary>
        static byte[] Cells(params object[] cells) {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (object cell in cells) {
                if (cell is string text) { writer.Write(text.Length); writer.Write(Encoding.ASCII.GetBytes(text)); }
                else if (cell is float number) writer.Write(number);
                else writer.Write((int)cell);
            }
            return stream.ToArray();
        }

        // 20-byte header, table count, a directory entry per table (name, start, block length, type codes), row blocks.
        static byte[] Database() {
            var tables = new[] {
                Tuple.Create("Constant", new[] { 7, 5, 7, 9 }, Cells(1, "Max", 12, 0f, 2, "Pi", 0, 3.14159274f)),
                // Crew is declared bool in the XML, but the file's int code 7 wins; Model has a code (8) that no case names.
                Tuple.Create("Unit", new[] { 7, 5, 9, 6, 8, 7 }, Cells(4, "Seal", 0.1f, 1, 3, 5, 9, "Walrus", 8.25f, 0, 4, 2))
            };
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("DBEX\u0001\0\0\0EXPORTED\0\0\0\0"));
            writer.Write(tables.Length);
            // Row blocks follow the 20-byte header, the 4-byte table count and the directory. Each
            // directory entry takes four ints plus its name plus 4 bytes per type code: Constant
            // 16 + 8 + 16 = 40 and Unit 16 + 4 + 24 = 44, so the first block starts at 108.
            int start = 24 + tables.Sum(table => 16 + table.Item1.Length + 4 * table.Item2.Length);
            foreach (var table in tables) {
                writer.Write(table.Item1.Length);
                writer.Write(Encoding.ASCII.GetBytes(table.Item1));
                writer.Write(start);
                writer.Write(table.Item3.Length);
                writer.Write(table.Item2.Length);
                foreach (int type in table.Item2) writer.Write(type);
                // Constant's block is 37 bytes, so Unit's block starts at 145.
                start += table.Item3.Length;
            }
            foreach (var table in tables) writer.Write(table.Item3);
            return stream.ToArray();
        }

        static CCExportDatabase Load(byte[] data) {
            // Only Unit.xml is resolved, and any other file name gets null.
            return new CCExportDatabase(data, file => file == "Unit.xml" ? UnitXml : null);
        }

        [Fact]
        public void LoadGivesEachTableItsColumnsTypesAndRows() {
            DataSet set = Load(Database()).GetDataSet();

            DataTable constant = set.Tables["Constant"];
            Assert.Equal(new[] { "ID", "Name", "IntVal", "FloatVal" }, constant.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            Assert.Equal(new object[] { 2, "Pi", 0, 3.14159274f }, constant.Rows[1].ItemArray);

            DataTable unit = set.Tables["Unit"];
            Assert.Equal(new[] { "ID", "Name", "Speed", "Armed", "Model (R)", "Crew" }, unit.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            // Only code 9 is expected as float and code 5 as string; codes 6, 7 and 8 all come
            // back as int.
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(float), typeof(int), typeof(int), typeof(int) }, unit.Columns.Cast<DataColumn>().Select(column => column.DataType));
            Assert.Equal(new[] { 7, 5, 9, 6, 8, 7 }, unit.Columns.Cast<CCGDataColumn>().Select(column => column.field_type));
            Assert.Equal(new object[] { 4, "Seal", 0.1f, 1, 3, 5 }, unit.Rows[0].ItemArray);
            Assert.Equal(2, unit.Rows.Count);
        }

        [Fact]
        public void SaveWritesWhatWasLoadedBackByteForByte() {
            string path = Path.GetTempFileName();
            Load(Database()).saveData(path);
            // Database() builds the same bytes on every call, so a fresh copy serves as the
            // expected file.
            Assert.Equal(Database(), File.ReadAllBytes(path));
            File.Delete(path);
        }

        [Fact]
        public void InputShorterThanTheHeaderThrows() {
            // 19 bytes is one short of the 20-byte header.
            Assert.Throws<ArgumentException>(() => Load(new byte[19]));
        }
    }
}

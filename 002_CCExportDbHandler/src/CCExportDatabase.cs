/*
 * Parses a binary table database into an ADO.NET DataSet and writes it back in the same layout.
 * The constructor keeps the leading 20 bytes as an opaque header, then loadDatabase walks the
 * table directory that follows. For each table, LoadXMLData builds typed columns from an XML
 * schema fetched through the supplied delegate, the file's per-column type codes replace the codes
 * chosen there, and LoadTableData decodes the rows. saveData reverses this, recomputing every
 * directory offset and size from the current DataSet contents, so edits made through GetDataSet
 * are what gets written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;
using System.IO;

namespace CCExportDbHandler {
    public class CCExportDatabase {
        /// <summary>
        /// Filled by loadDatabase and handed out by GetDataSet, so callers edit the same tables
        /// that saveData later serializes.
        /// </summary>
        private DataSet myData = new DataSet();
        /// <summary>
        /// Maps a schema file name (table name plus ".xml") to its XML text; called once per table
        /// except "Constant".
        /// </summary>
        private Func<string, string> getXmlText;
        /// <summary>
        /// Kept byte-for-byte from the input and written back unchanged by saveData; the table
        /// count follows it at offset 20.
        /// </summary>
        private byte[] header = new byte[20];


        public CCExportDatabase(byte[] database_data, Func<string, string> getXmlTextFunc) {
            // Array.Copy throws if the input is shorter than 20 bytes.
            Array.Copy(database_data, header, header.Length);
            getXmlText = getXmlTextFunc;
            loadDatabase(database_data);
        }


        /// <summary>
        /// Each directory entry is a length-prefixed ASCII name, then the row data start offset,
        /// row data size, column count and one 4-byte type code per column, all 4-byte integers.
        /// </summary>
        private void loadDatabase(byte[] data) {
            // Reset drops any tables from an earlier load so table names cannot collide.
            this.myData.Reset();
            int tableCount = ReadInt(data, header.Length);
            // 24 is the 20-byte header plus the 4-byte table count.
            int pos = 24;
            for (int i = 0; i < tableCount; i++) {
                String tableName = ReadString(data, pos);
                // ASCII is one byte per character, so the name's character count equals its byte
                // count.
                pos += tableName.Length + 4;
                int start = ReadInt(data, pos);
                pos += 4;
                // The byte length of the table's row data; LoadTableData reads up to start + size.
                int size = ReadInt(data, pos);
                pos += 4;
                int columnCount = ReadInt(data, pos);
                pos += 4;
                DataTable myTable = new DataTable(tableName);
                this.LoadXMLData(myTable);
                // Type codes are matched to the XML-built columns by position, so the file's
                // column count must not exceed the number of columns the schema produced.
                for (int j = 0; j < columnCount; j++) {
                    int field_type = ReadInt(data, pos);
                    pos += 4;
                    // The file's code wins over the schema's; it decides how LoadTableData reads
                    // and saveData writes the column, while DataType keeps the schema's choice.
                    if (((CCGDataColumn)myTable.Columns[j]).field_type != field_type) {
                        ((CCGDataColumn)myTable.Columns[j]).field_type = field_type;
                    }
                }
                this.LoadTableData(data, start, size, myTable);
            }
        }


        /// <summary>
        /// Builds the columns of a table from its XML schema, assigning each a DataType and a type
        /// code (5 string, 6 bool, 7 int, 9 float).
        /// </summary>
        private void LoadXMLData(DataTable mytable) {
            if (mytable.TableName != "Constant") {
                var xmlData = new System.Xml.XmlDocument();
                String file = mytable.TableName + ".xml";
                String fileContents = this.getXmlText(file);

                xmlData.LoadXml(fileContents);

                // The column list is the second child of the document's second node; every child
                // element becomes one column, named by the element and typed by its text.
                var parametersXML = xmlData.ChildNodes[1].ChildNodes[1];
                foreach (System.Xml.XmlNode parameter in parametersXML.ChildNodes) {
                    CCGDataColumn tempCol = new CCGDataColumn();
                    tempCol.ColumnName = parameter.Name;
                    mytable.Columns.Add(tempCol);
                    if (parameter.Name == "ID") {
                        // With Unique set, adding a row with an ID already present makes Rows.Add
                        // throw ConstraintException.
                        tempCol.Unique = true;
                        tempCol.ReadOnly = true;
                        tempCol.DataType = typeof(int);
                        tempCol.field_type = 7;
                    }
                    else {
                        switch (parameter.InnerText) {
                            case "enum":
                            case "int":
                                tempCol.DataType = typeof(int);
                                tempCol.field_type = 7;
                                break;
                            case "string":
                            case "name":
                                tempCol.DataType = typeof(string);
                                tempCol.field_type = 5;
                                break;
                            case "float":
                                tempCol.DataType = typeof(float);
                                tempCol.field_type = 9;
                                break;
                            case "bool":
                                tempCol.DataType = typeof(int);
                                tempCol.field_type = 6;
                                break;
                            // Unrecognized type text is still read as a 4-byte int, and the " (R)"
                            // suffix marks such columns in their names.
                            default:
                                tempCol.DataType = typeof(int);
                                tempCol.field_type = 7;
                                tempCol.ColumnName += " (R)";
                                break;
                        }
                    }
                }
            }
            else {
                // NOTE: "Constant" table is handled differently than other tables, a single integer acts as the "ID",
                // followed by a string, an int value and a float value
                CCGDataColumn tempCol;
                // The fixed columns use the same codes as the schema path, so LoadTableData needs
                // no special case for this table.
                tempCol = new CCGDataColumn("ID", 7);
                mytable.Columns.Add(tempCol);
                tempCol.DataType = typeof(int);
                tempCol.Unique = true;
                tempCol = new CCGDataColumn("Name", 5);
                mytable.Columns.Add(tempCol);
                tempCol.DataType = typeof(string);
                tempCol = new CCGDataColumn("IntVal", 7);
                mytable.Columns.Add(tempCol);
                tempCol.DataType = typeof(int);
                tempCol = new CCGDataColumn("FloatVal", 9);
                mytable.Columns.Add(tempCol);
                tempCol.DataType = typeof(float);                
            }
        }



        /// <summary>
        /// Reads rows back to back from start, one value per column in column order; for example,
        /// columns ID (7) and Name (5) holding "abc" take 4 + 4 + 3 = 11 bytes per row.
        /// </summary>
        private void LoadTableData(byte[] data, int start, int size, DataTable myTable) {
            int pos = start;
            // The check runs only between rows, so a row is always decoded whole and the loop
            // stops at the first position at or past start + size.
            while (pos < start + size) {
                var rowValues = new List<object>();
                foreach (CCGDataColumn column in myTable.Columns) {
                    switch (column.field_type) {
                        case 5: // string
                            int length = ReadInt(data, pos);
                            string value = System.Text.Encoding.ASCII.GetString(data, pos + 4, length);
                            rowValues.Add(value);
                            pos += 4 + length;
                            break;
                        case 6: // bool
                            rowValues.Add(ReadInt(data, pos));
                            pos += 4;
                            break;
                        // Any other type code is assumed to take 4 bytes, kept as an int cell so
                        // the later values stay in their columns.
                        default:
                        case 7: // int
                            rowValues.Add(ReadInt(data, pos));
                            pos += 4;
                            break;
                        case 9: // float
                            rowValues.Add(ReadFloat(data, pos));
                            pos += 4;
                            break;
                    }
                }
                // Values go in as read: float text would keep only 7 digits and change the bytes
                // on save.
                myTable.Rows.Add(rowValues.ToArray());
            }
            // The table joins the DataSet only after all its rows are read, so a failed read
            // leaves it out.
            this.myData.Tables.Add(myTable);
        }


        /// <summary>
        /// BitConverter uses the machine's byte order and throws if fewer than 4 bytes remain at
        /// index.
        /// </summary>
        public int ReadInt(byte[] data, int index) {
            return BitConverter.ToInt32(data, index);
        }


        /// <summary>
        /// Only exactly 1 counts as true; any other value gives false.
        /// </summary>
        public bool ReadBool(byte[] data, int index) {
            return (BitConverter.ToInt32(data, index) == 1);
        }


        public float ReadFloat(byte[] data, int index) {
            return BitConverter.ToSingle(data, index);
        }


        /// <summary>
        /// Same 4-byte length prefix plus ASCII bytes as string cells in LoadTableData.
        /// </summary>
        public string ReadString(byte[] data, int index) {
            int length = BitConverter.ToInt32(data, index);
            return System.Text.Encoding.ASCII.GetString(data, index + 4, length);
        }


        public DataSet GetDataSet() {
            return this.myData;
        }

        /// <summary>
        /// Rewrites the whole file: header, table count, a directory computed from the current
        /// tables, then each table's row data in directory order.
        /// </summary>
        public void saveData(String file) {
            // FileMode.Create truncates an existing file.
            FileStream fs = File.Open(file, FileMode.Create);
            try {
                // Running offset of where the next table's row data will start in the output.
                int file_position = 0;
                fs.Write(this.header, 0, this.header.Length);
                file_position += this.header.Length;
                fs.Write(BitConverter.GetBytes(this.myData.Tables.Count), 0, 4);
                file_position += 4;
                var SavedTables = new List<byte[]>();

                // NOTE: Count the table definition/header size...
                foreach (DataTable table in this.myData.Tables) {
                    file_position += 4; // NOTE: Length of the table name
                    file_position += table.TableName.Length; // NOTE: Table name
                    file_position += 4; // NOTE: Start position of table data
                    file_position += 4; // NOTE: Length of table data
                    file_position += 4; // NOTE: Length of the column (field_type) array
                    file_position += (table.Columns.Count * 4); // NOTE: Column header field_type
                }

                // NOTE: Save the actual rows...
                System.Text.Encoding enc = new System.Text.ASCIIEncoding();
                foreach (DataTable table in this.myData.Tables) {
                    var SavedTableRow = new List<byte>();
                    // NOTE: Save the rows into a list but don't write yet...
                    foreach (DataRow row in table.Rows) {
                        int col_num = 0;
                        foreach (CCGDataColumn column in table.Columns) {
                            switch (column.field_type) {
                                case 5: // NOTE: String field type
                                    // A DBNull cell turns into an empty string here, so it is
                                    // written as length 0 with no bytes.
                                    byte[] str_len = BitConverter.GetBytes(row[col_num].ToString().Length);
                                    for (int i = 0; i < str_len.Length; i++)
                                        SavedTableRow.Add(str_len[i]);

                                    byte[] tempArray = enc.GetBytes(row[col_num].ToString());
                                    for (int i = 0; i < tempArray.Length; i++) {
                                        SavedTableRow.Add(tempArray[i]);
                                    }
                                    break;
                                case 6: // NOTE: Bool field type
                                    // Convert.ToInt32 throws on DBNull, so int, bool and float
                                    // cells must hold values.
                                    byte[] bool_int = BitConverter.GetBytes(Convert.ToInt32(row[col_num]));
                                    for (int i = 0; i < bool_int.Length; i++)
                                        SavedTableRow.Add(bool_int[i]);
                                    break;
                                default: // NOTE: Other field types take 4 bytes, as load reads them
                                case 7: // NOTE: Int field type
                                    byte[] int_val = BitConverter.GetBytes(Convert.ToInt32(row[col_num]));
                                    for (int i = 0; i < int_val.Length; i++)
                                        SavedTableRow.Add(int_val[i]);
                                    break;
                                case 9: // NOTE: Float field type
                                    byte[] float_val = BitConverter.GetBytes(Convert.ToSingle(row[col_num]));
                                    for (int i = 0; i < float_val.Length; i++)
                                        SavedTableRow.Add(float_val[i]);
                                    break;
                            }
                            col_num++;
                        }
                    }
                    // NOTE: Add the list of saved rows to an array list as an array...
                    SavedTables.Add(SavedTableRow.ToArray());

                    // NOTE: Write the table header...
                    fs.Write(BitConverter.GetBytes(table.TableName.Length), 0, 4);
                    fs.Write(enc.GetBytes(table.TableName), 0, table.TableName.Length);
                    // The start offset is the directory size plus the row data sizes of all
                    // earlier tables.
                    fs.Write(BitConverter.GetBytes(file_position), 0, 4);
                    fs.Write(BitConverter.GetBytes(SavedTableRow.Count), 0, 4);
                    fs.Write(BitConverter.GetBytes(table.Columns.Count), 0, 4);
                    foreach (CCGDataColumn column in table.Columns) {
                        fs.Write(BitConverter.GetBytes(column.field_type), 0, 4); // NOTE field type
                    }
                    file_position += SavedTableRow.Count;

                }
            
                // NOTE: Write the actual rows in order that the table header was written...
                foreach (byte[] table in SavedTables) {
                    fs.Write(table, 0, table.Length);
                }
            } finally {
                fs.Close();
            }
        }
    }
}

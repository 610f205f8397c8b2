// Stands in for the AsDataSet() extension of the ExcelDataReader.DataSet package, which no
// package registry here serves. Written from BidderStatementService's use: one DataTable per
// sheet, every row read (row 0 is the header, the last row the totals), cells kept as read.
using System.Data;

namespace ExcelDataReader
{
    /// <summary>
    /// Reads a whole workbook into a DataSet.
    /// </summary>
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One table per sheet, named after it, with columns Column0..ColumnN of type object.
        /// Trailing empty rows (no cell, or only empty text) are left out, so the last row is the
        /// sheet's last filled one.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            DataSet dataSet = new DataSet();
            self.Reset();
            do
            {
                DataTable table = new DataTable(self.Name);
                int filledRows = 0;
                while (self.Read())
                {
                    object[] values = new object[self.FieldCount];
                    bool filled = false;
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = self.GetValue(i);
                        filled |= !string.IsNullOrEmpty(Convert.ToString(values[i]));
                    }
                    while (table.Columns.Count < values.Length)
                        table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    table.Rows.Add(values);
                    if (filled)
                        filledRows = table.Rows.Count;
                }
                while (table.Rows.Count > filledRows)
                    table.Rows.RemoveAt(table.Rows.Count - 1);
                dataSet.Tables.Add(table);
            }
            while (self.NextResult());
            return dataSet;
        }
    }
}

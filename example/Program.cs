using System;
using System.Data;
using System.Linq;
using GIS工具.功能;

namespace GIS工具.示例
{
    /// <summary>
    /// Loads the CSV file named by the argument and prints its columns, then each row.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            DataTable dt = ReadWriteCsv.GetStream(args[0]);
            Console.WriteLine(string.Join(" | ", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in dt.Rows)
            {
                Console.WriteLine(string.Join(" | ", row.ItemArray.Select(v => v is DBNull ? "<DBNull>" : v)));
            }
        }
    }
}

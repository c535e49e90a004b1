using System.Text;
using System.Data;
using System.IO;
using LumenWorks.Framework.IO.Csv;

namespace GIS工具.功能
{
    /// <summary>
    /// Loads a headered CSV into a DataTable of string columns, trying GB2312 first and falling
    /// back to UTF-8 if reading it throws.
    /// </summary>
    class ReadWriteCsv
    {
        /// <summary>
        /// Shared flag between GetStream and GetData_gb2312: false means the GB2312 pass threw
        /// while reading. Being static, concurrent calls would see each other's value.
        /// </summary>
        public static bool judge = true;
        /// <summary>
        /// GB2312 needs the code-pages provider on .NET; registered once.
        /// </summary>
        static ReadWriteCsv()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
        /// <summary>
        /// 从文件中得到
        /// </summary>
        /// <param name="FilePath">文件路径名</param>
        /// <returns>数据流</returns>
        public static DataTable GetStream(string FilePath)
        {
            //从文件到byte数组

            FileStream FsS = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
            #region
            // The whole file is buffered so the parser works on a MemoryStream; the file handle is
            // released before parsing.
            byte[] ar = new byte[FsS.Length];

            FsS.Read(ar, 0, ar.Length);
            FsS.Close();

            Stream streamS = new MemoryStream(ar);

            // This disposes streamS, so the UTF-8 retry must read the file again rather than reuse
            // it.
            DataTable dtS = GetData_gb2312(streamS);

            if (!judge)
            {
                // Reset before retrying so the next call starts from the GB2312 attempt again.
                judge = true;
                FileStream Fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                byte[] arr = new byte[Fs.Length];

                Fs.Read(arr, 0, arr.Length);
                Fs.Close();

                Stream stream = new MemoryStream(arr);

                return GetData_utf8(stream);
            }
            #endregion
            return dtS;
        }
        /// <summary>
        /// 读写csv文件
        /// </summary>
        /// <param name="stream">文件流</param>
        /// <returns>文件行列数据对象</returns>
        private static DataTable GetData_gb2312(Stream stream)
        {
            DataTable dt = new DataTable();
            using (Stream streamRead = stream)
            {
                using (StreamReader Reader = new StreamReader(stream, Encoding.GetEncoding("GB2312", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback)))
                {
                    using (LumenWorks.Framework.IO.Csv.CsvReader csvReader = new LumenWorks.Framework.IO.Csv.CsvReader(Reader, true))
                    {
                        try
                        {
                            int columnCount = csvReader.FieldCount;    //得到文件的列数
                            string[] headers = csvReader.GetFieldHeaders(); //得到表头
                            for (int i = 0; i < columnCount; i++)
                            {
                                dt.Columns.Add(headers[i]);     //创建数据表的列
                            }
                            while (csvReader.ReadNextRecord())
                            {
                                DataRow row = dt.NewRow();      //创建行
                                for (int i = 0; i < columnCount; i++)
                                {
                                    // Whitespace-only fields are left unset, so the cell stays
                                    // DBNull rather than an empty string.
                                    if (!string.IsNullOrWhiteSpace(csvReader[i]))      //检测行中的每列是否为空
                                    {
                                        row[i] = csvReader[i];
                                    }
                                }
                                dt.Rows.Add(row);
                            }
                        }
                        catch
                        {
                            // Any exception while reading headers or records, including malformed
                            // CSV and bytes that are not GB2312, triggers the UTF-8 retry; rows
                            // already added are discarded.
                            judge = false;
                        }
                    }//csvReader

                }//Reader
                if (judge)
                    return dt;
                // Only reached after a failed read; GetStream never returns this table because it
                // retries.
                return new DataTable();
            }//streamRead
        }
        private static DataTable GetData_utf8(Stream stream)
        {
            DataTable dt = new DataTable();
            // Local flag that shadows the static one and is never cleared, so this method always
            // returns dt and lets exceptions reach the caller.
            bool judge = true;
            using (Stream streamRead = stream)
            {
                using (StreamReader Reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                {
                    using (LumenWorks.Framework.IO.Csv.CsvReader csvReader = new LumenWorks.Framework.IO.Csv.CsvReader(Reader, true))
                    {
                        int columnCount = csvReader.FieldCount;    //得到文件的列数
                        string[] headers = csvReader.GetFieldHeaders(); //得到表头
                        for (int i = 0; i < columnCount; i++)
                        {
                            dt.Columns.Add(headers[i]);     //创建数据表的列
                        }
                        while (csvReader.ReadNextRecord())
                        {
                            DataRow row = dt.NewRow();      //创建行
                            for (int i = 0; i < columnCount; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(csvReader[i]))      //检测行中的每列是否为空
                                {
                                    row[i] = csvReader[i];
                                }
                            }
                            dt.Rows.Add(row);
                        }
                    }//csvReader

                }//Reader
                if (judge == true)
                    return dt;
                return new DataTable();
            }//streamRead
        }
    }
}

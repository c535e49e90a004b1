using System;
using System.Data;
using System.IO;
using System.Text;
using GIS工具.功能;
using Xunit;

namespace GIS工具.测试
{
    /// <summary>
    /// GetStream on small files; one class, so the tests that share the static judge run in turn.
    /// </summary>
    public class ReadWriteCsvTests
    {
        private static string Write(string text, Encoding encoding)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, encoding.GetBytes(text));
            return path;
        }

        [Fact]
        public void ReadsGb2312File()
        {
            // The provider's own instance, so the registration under test is ReadWriteCsv's.
            Encoding gb2312 = CodePagesEncodingProvider.Instance.GetEncoding("GB2312");
            string path = Write("名称,地址,备注\n北京,\"海淀区,中关村\",   \n", gb2312);
            File.SetAttributes(path, FileAttributes.ReadOnly);
            DataTable dt = ReadWriteCsv.GetStream(path);
            Assert.Equal(new[] { "名称", "地址", "备注" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName, dt.Columns[2].ColumnName });
            Assert.Single(dt.Rows);
            Assert.Equal("北京", dt.Rows[0][0]);
            Assert.Equal("海淀区,中关村", dt.Rows[0][1]);
            Assert.Equal(DBNull.Value, dt.Rows[0][2]);
        }

        [Fact]
        public void RetriesAsUtf8WhenGb2312Throws()
        {
            // Well-formed CSV whose UTF-8 bytes are not valid GB2312.
            DataTable dt = ReadWriteCsv.GetStream(Write("名称,城市\n北京,上\n", new UTF8Encoding(false)));
            Assert.Equal("名称", dt.Columns[0].ColumnName);
            Assert.Equal("北京", dt.Rows[0][0]);
            Assert.Equal("上", dt.Rows[0][1]);
            Assert.True(ReadWriteCsv.judge);
        }

        [Fact]
        public void ThrowsWhenMalformedInBothEncodings()
        {
            string path = Write("a,b\n\"x,1\n2,3\n", new UTF8Encoding(false));
            Assert.ThrowsAny<Exception>(() => ReadWriteCsv.GetStream(path));
        }
    }
}

using ClosedXML.Excel;
using Xunit;

namespace penztardotnet.Tests
{
    public class SpireXlsStubTests
    {
        [Fact]
        public void Workbook_reads_an_xlsx_1_based()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (var xl = new XLWorkbook())
            {
                var ws = xl.AddWorksheet("a");
                ws.Cell(1, 3).Value = "EUR árfolyam";
                ws.Cell(3, 1).Value = new DateTime(2024, 1, 2);
                ws.Cell(3, 3).Value = 400.25;
                xl.SaveAs(file);
            }
            var wb = new Spire.Xls.Workbook();
            wb.LoadFromFile(file);
            var sheet = wb.Worksheets[0];
            Assert.Equal((3, 3), (sheet.LastRow, sheet.LastColumn));
            Assert.Equal("EUR árfolyam", sheet.Range[1, 3].Value);
            Assert.Equal(new DateTime(2024, 1, 2), Convert.ToDateTime(sheet.Range[3, 1].Value));
            Assert.Equal(400.25m, Convert.ToDecimal(sheet.Range[3, 3].Value));
            Assert.Equal(400.25, sheet.Range[3, 3].NumberValue);
            Assert.Equal("", sheet.Range[2, 2].Value);
            wb.Dispose();
            File.Delete(file);
        }
    }
}

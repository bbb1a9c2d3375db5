/*
 * Round-trips the product Excel export: it downloads the file, edits it through the Xlio-style
 * classes and uploads it again. The checks then read the database through ProductController. Sheet
 * indexes here are 0-based, so row 1 is the second spreadsheet row. The tests cover a changed
 * price plus a new row, an empty price, and a price that is not a number.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Codaxy.Xlio;
using E_CommerceLib.Controller;
using OfficeOpenXml;
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class ExcelTests : WebTest
    {
        string Export()
        {
            // GetTempFileName creates an empty file; adding ".xlsx" gives a separate path that
            // WriteAllBytes then creates.
            string path = Path.GetTempFileName() + ".xlsx";
            File.WriteAllBytes(path, Client.GetByteArrayAsync("/Product/ExportExcel").Result);
            return path;
        }

        string Upload(Workbook workbook)
        {
            string path = Path.GetTempFileName() + ".xlsx";
            workbook.Save(path);
            return Post("/Product/UploadExcel", new MultipartFormDataContent { { new ByteArrayContent(File.ReadAllBytes(path)), "excelFile", "product.xlsx" } });
        }

        [Fact]
        public void ExportedPriceChangeAndNewRowComeBackOnImport()
        {
            string path = Export();
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
                Assert.Equal("FFFFFF00", package.Workbook.Worksheets[1].Cells[2, 1].Style.Fill.BackgroundColor.Rgb);
            Workbook workbook = Workbook.ReadFile(path);
            Sheet sheet = workbook.Sheets[0];
            // The header is on the second row, so product rows start at index 2.
            Assert.Equal("ID", sheet[1, 0].Value);
            Sheet departments = workbook.Sheets[1];
            int row = 1, last = 2;
            while (departments[row, 0].Value.ToString() != "2") row++;
            // The second sheet pairs each department id with its full name path.
            Assert.Equal("Giyim > Kadın", departments[row, 1].Value);
            row = 2;
            while (sheet[row, 0].Value.ToString() != "3") row++;
            // Column 9 holds the department id, as the new row's 3 later comes back as that
            // product's department.
            Assert.Equal("5", sheet[row, 9].Value.ToString());
            sheet[row, 5].Value = 4750.25;
            while (sheet[last, 1].Value != null) last++;
            // A fresh 13-character barcode each run, so the new row can be found again with
            // Single.
            string barcode = Guid.NewGuid().ToString("N").Substring(0, 13);
            // A null id in column 0 is what marks the row as new; price goes in column 5.
            object[] added = { null, "Excel Ürünü", "", "X1", barcode, 20, 25, 18, "1", 3, 9 };
            for (int column = 0; column < added.Length; column++)
                sheet[last, column].Value = added[column];

            Assert.Contains("başarılı", Upload(workbook));
            // Product 3's price must now be the edited 4750.25.
            Assert.Equal(4750.25m, new ProductController().GetProductDefinition(3).ProductDefinitionPrice);
            int id = ProductController.GetProductList().Single(p => p.Barcode == barcode).ProductDefinitionId;
            Assert.Equal(3, ProductController.GetProductDepartmentId(id));
        }

        [Fact]
        public void ImportStopsAtARowWithAnEmptyPrice()
        {
            Workbook workbook = Workbook.ReadFile(Export());
            // Empties the price of the first product row.
            workbook.Sheets[0][2, 5].Value = null;
            Assert.Contains("fiyatı boş ge", Upload(workbook));
            // The failure must also reach the error log with the action name.
            Assert.Contains("UploadExcel", File.ReadAllText(Path.Combine(Src, "error.log")));
        }

        [Fact]
        public void ImportWithAPriceThatIsNoNumberChangesNothing()
        {
            Workbook workbook = Workbook.ReadFile(Export());
            Sheet sheet = workbook.Sheets[0];
            // last starts at 3 and moves on while the next row has a name, ending at the last
            // filled row; with rows 2 to 7 filled it ends at 7.
            int id = int.Parse(sheet[2, 0].Value.ToString()), last = 3;
            while (sheet[last + 1, 1].Value != null) last++;
            decimal price = new ProductController().GetProductDefinition(id).ProductDefinitionPrice;
            // A valid change to the first row, followed by a text price in the last row.
            sheet[2, 5].Value = 1234.5;
            sheet[last, 5].Value = "on iki";
            Assert.Contains("hata meydana geldi", Upload(workbook));
            // The first row's price must be unchanged, so a bad row anywhere stops the whole
            // import from saving.
            Assert.Equal(price, new ProductController().GetProductDefinition(id).ProductDefinitionPrice);
        }
    }
}

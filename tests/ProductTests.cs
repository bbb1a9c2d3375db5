/*
 * Exercises the product pages of the running back office over HTTP, and the product controller
 * directly against the shared database. Read fetches one page of the grid as JSON text, which the
 * tests search with regular expressions. The inline test creates a row, finds its id by its
 * barcode, then posts the same form again with a new price and that id. The detail test relies on
 * products 1 and 3 already being in the database.
 */
using System;
using System.Text.RegularExpressions;
using E_CommerceLib.Controller;
using E_CommerceLib.Model;
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class ProductTests : WebTest
    {
        string Read(int page, int pageSize)
        {
            // Sends page and pageSize as form fields and returns the raw response body.
            return Post("/Product/Product_Read", "page", page.ToString(), "pageSize", pageSize.ToString());
        }

        [Fact]
        public void GridReadsOnePageOfProducts()
        {
            Assert.Contains("id=\"grid\"", Get("/Product/Index"));
            string first = Read(1, 1), second = Read(2, 1);
            // With a page size of 1, the id key must appear exactly once, meaning one row; a
            // different page 2 shows that paging moves on.
            Assert.Single(Regex.Matches(first, "ProductDefinitionId"));
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void RowAddedAndEditedInlineShowsInTheGrid()
        {
            // Thirteen hex characters of a fresh GUID make a barcode unique to this run, so the
            // lookup below finds only this row.
            string barcode = Guid.NewGuid().ToString("N").Substring(0, 13);
            string[] row = { "ProductDefinitionName", "Satır Ürünü", "ProductDefinitionCode", "S1", "Barcode", barcode, "ProductDefinitionPrice", "12.50",
                "ProductDefinitionExPrice", "15", "ProductDefinitionTaxRate", "8", "ProductDefinitionStock", "4", "ProductDefinitionIsValid", "true", "ProductDefinitionId", "0" };
            Post("/Product/EditingInline_Create", row);
            // Captures the id of the object holding this barcode, where [^}]* keeps the match
            // inside one row; the row must be among the first 100.
            string id = Regex.Match(Read(1, 100), "\"ProductDefinitionId\":(\\d+),[^}]*\"Barcode\":\"" + barcode + "\"").Groups[1].Value;
            // In the key/value list, index 7 is the price value and 17 the id value, so the update
            // reuses every other field.
            row[7] = "13.75";
            row[17] = id;
            Post("/Product/EditingInline_Update", row);
            Assert.Matches("\"ProductDefinitionId\":" + id + ",\"ProductDefinitionName\":\"Satır Ürünü\"[^}]*\"ProductDefinitionPrice\":13.75,", Read(1, 100));
        }

        [Fact]
        public void DepartmentZeroMeansNoneOnAddAndUnchangedOnUpdate()
        {
            // The nested initializer sets the barcode on the MainProductModel the product already
            // holds.
            MainProductDefinitionModel product = new MainProductDefinitionModel { ProductDefinitionName = "Kural", ProductDefinitionCode = "K1", MainProductModel = { ProductBarcode = "R1" } };
            product.ProductDefinitionId = ProductController.AddProductById(product, "0");
            Assert.Equal(0, ProductController.GetProductDepartmentId(product.ProductDefinitionId));
            ProductController.UpdateProductById(product, "5");
            // Department "0" on update leaves the stored 5 in place, while "0" on add gave 0.
            ProductController.UpdateProductById(product, "0");
            Assert.Equal(5, ProductController.GetProductDepartmentId(product.ProductDefinitionId));
        }

        [Fact]
        public void DetailShowsTheProductAndItsDepartmentPath()
        {
            string page = Get("/Product/ProductDetail/1");
            Assert.Contains("Açıklama: Pamuklu<br />", page);
            Assert.Contains("Fiyat: 199.90<br />", page);
            Assert.Contains("Eski fiyat: 249.90<br />", page);
            // The page HTML-encodes the path, so its separator shows as &gt;.
            Assert.Contains("Departman: Giyim &gt; Kadın", page);
            Assert.Contains("Açıklama: -<br />", Get("/Product/ProductDetail/3"));
        }
    }
}

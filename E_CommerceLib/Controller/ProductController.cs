/*
 * Reads and writes product definitions in the ProductDefinition table. Static methods work on rows
 * by id or barcode. GetProductDefinition instead fills the calling instance, which inherits the
 * model fields. A product's department is stored as a nullable DepartmentId: the add and update
 * methods treat "0" as no department or no change, and GetProductDepartmentName turns the id into
 * a path through CategoryController. SaveProductImage ties uploaded image names to a product found
 * by barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using E_Commerce.Data;
using E_CommerceLib.Helper;
using E_CommerceLib.Model;

namespace E_CommerceLib.Controller
{
    // an instance is one product definition
    public class ProductController : MainProductDefinitionModel
    {
        /// <summary>
        /// Newest products first. NULL explanation, code and barcode come back as null.
        /// </summary>
        public static List<ProductListingData> GetProductList()
        {
            return Db.Query("SELECT Id, Name, Explanation, Code, Barcode, Price, ExPrice, TaxRate, IsValid, Stock FROM ProductDefinition ORDER BY Id DESC", r => new ProductListingData
            {
                ProductDefinitionId = r.GetInt32(0),
                ProductDefinitionName = r.GetString(1),
                ProductDefinitionExplanation = r.IsDBNull(2) ? null : r.GetString(2),
                ProductDefinitionCode = r.IsDBNull(3) ? null : r.GetString(3),
                Barcode = r.IsDBNull(4) ? null : r.GetString(4),
                ProductDefinitionPrice = r.GetDecimal(5),
                ProductDefinitionExPrice = r.GetDecimal(6),
                ProductDefinitionTaxRate = r.GetDecimal(7),
                ProductDefinitionIsValid = r.GetBoolean(8),
                ProductDefinitionStock = r.GetInt32(9)
            });
        }

        /// <summary>
        /// The lambda writes into this instance and its return value only fills a list that is
        /// thrown away. When no row matches, the fields keep their earlier values and this is still
        /// returned.
        /// </summary>
        public ProductController GetProductDefinition(int id)
        {
            Db.Query("SELECT Id, Name, Code, Barcode, Explanation, ImagePath, Stock, Price, ExPrice, TaxRate, IsValid FROM ProductDefinition WHERE Id = @p0", r =>
            {
                ProductDefinitionId = r.GetInt32(0);
                ProductDefinitionName = r.GetString(1);
                ProductDefinitionCode = r.IsDBNull(2) ? null : r.GetString(2);
                // The barcode lives on the nested MainProductModel, not on the definition itself.
                MainProductModel.ProductBarcode = r.IsDBNull(3) ? null : r.GetString(3);
                ProductDefinitionExplanation = r.IsDBNull(4) ? null : r.GetString(4);
                ProductDefinitionImagePath = r.IsDBNull(5) ? null : r.GetString(5);
                ProductDefinitionStock = r.GetInt32(6);
                ProductDefinitionPrice = r.GetDecimal(7);
                ProductDefinitionExPrice = r.GetDecimal(8);
                ProductDefinitionTaxRate = r.GetDecimal(9);
                ProductDefinitionIsValid = r.GetBoolean(10);
                return this;
            }, id);
            return this;
        }

        // departmentId "0": no department
        public static int AddProductById(MainProductDefinitionModel model, string departmentId)
        {
            // departmentId must parse as an int, or int.Parse throws before the insert runs.
            // NULLIF turns 0 into NULL, so "0" stores no department and "3" stores 3.
            // LAST_INSERT_ID in the same command returns the new product's id.
            return Convert.ToInt32(Db.Scalar(@"INSERT INTO ProductDefinition (Name, Code, Barcode, Price, ExPrice, TaxRate, Stock, IsValid, DepartmentId)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, NULLIF(@p8, 0)); SELECT LAST_INSERT_ID();",
                model.ProductDefinitionName, model.ProductDefinitionCode, model.MainProductModel.ProductBarcode, model.ProductDefinitionPrice,
                model.ProductDefinitionExPrice, model.ProductDefinitionTaxRate, model.ProductDefinitionStock, model.ProductDefinitionIsValid, int.Parse(departmentId)));
        }

        // departmentId "0": the department stays as it is
        public static int UpdateProductById(MainProductDefinitionModel model, string departmentId)
        {
            // IF(@p8 = 0, ...) keeps the stored department when "0" is passed, and otherwise sets
            // the given one. There is no way to clear it to NULL. Returns the row count from
            // Execute, so 0 when no product has that id.
            return Db.Execute(@"UPDATE ProductDefinition SET Name = @p0, Code = @p1, Barcode = @p2, Price = @p3, ExPrice = @p4, TaxRate = @p5, Stock = @p6,
                IsValid = @p7, DepartmentId = IF(@p8 = 0, DepartmentId, @p8) WHERE Id = @p9",
                model.ProductDefinitionName, model.ProductDefinitionCode, model.MainProductModel.ProductBarcode, model.ProductDefinitionPrice,
                model.ProductDefinitionExPrice, model.ProductDefinitionTaxRate, model.ProductDefinitionStock, model.ProductDefinitionIsValid, int.Parse(departmentId),
                model.ProductDefinitionId);
        }

        // 0 when the product has no department
        public static int GetProductDepartmentId(int id)
        {
            // A missing product gives a null scalar, and Convert.ToInt32(null) is 0, so an unknown
            // id also reads as "no department".
            return Convert.ToInt32(Db.Scalar("SELECT IFNULL(DepartmentId, 0) FROM ProductDefinition WHERE Id = @p0", id));
        }

        public static string GetProductDepartmentName(int id)
        {
            Department department = CategoryController.GetDepartmentById(GetProductDepartmentId(id));
            // "" when the product has no department or its DepartmentId matches no row; otherwise
            // the full path, for example "Giyim > Kadın".
            return department == null ? "" : CategoryController.GetDepartmentNameHierarchy(department.Id, department.Name);
        }

        public static void SaveProductImagePath(int id, string fileName)
        {
            Db.Execute("UPDATE ProductDefinition SET ImagePath = @p0 WHERE Id = @p1", fileName, id);
        }

        public static string getProductNameByBarcode(string barcode)
        {
            // Null when no product has this barcode. With several matches, the name comes from the
            // first row returned.
            return Db.Scalar("SELECT Name FROM ProductDefinition WHERE Barcode = @p0", barcode) as string;
        }

        // the image's name for the product with this barcode ("" for none); the first image becomes the product's image
        public static string SaveProductImage(string barcode, int index)
        {
            // An unknown barcode returns "" and changes nothing.
            string name = getProductNameByBarcode(barcode);
            if (name == null)
                return "";
            // Only the first image sets ImagePath, and on every product with that barcode.
            // Example: "Akıllı Telefon" becomes "akilli-telefon.jpg".
            if (index == 1)
                Db.Execute("UPDATE ProductDefinition SET ImagePath = @p0 WHERE Barcode = @p1", Extension.SafeText(name) + ".jpg", barcode);
            // The returned name is the raw product name, not the safe file name: index 1 gives
            // "Akıllı Telefon", index 2 gives "Akıllı Telefon-2".
            return index == 1 ? name : name + "-" + index;
        }
    }
}

/*
 * Back-office product management: Kendo grid reading and inline editing, an Excel round trip, and
 * product images. ExportExcel fills a template with one product per row plus a department sheet.
 * UploadExcel reads the same column layout back, updating rows with a numeric ID in column 0 and
 * inserting rows whose ID cell is empty, so both methods must keep their column indexes in step.
 * Images come either one at a time per product, or as files in Crude_Photo that BatchImageUpload
 * lists and MatchImage converts to JPEG under ProductImage before deleting them. All data work is
 * delegated to the library ProductController and CategoryController.
 */
using E_Commerce.Data;
using E_Commerce_Backoffice.Models;
using E_CommerceLib.Controller;
using E_CommerceLib.Helper;
using E_CommerceLib.Model;
using Kendo.Mvc.UI;
using Codaxy.Xlio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.Extensions;
using System.IO;
using System.Drawing;
using System.Transactions;

namespace E_Commerce_Backoffice.Controllers
{
    public class ProductController : Controller
    {
        // GET: /Product/

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Product_Read([DataSourceRequest] DataSourceRequest request)
        {

            // Kendo applies the grid's paging, sorting and filtering from request to the full
            // product list. Because AllowGet is not passed, MVC answers only POST requests with
            // this JSON.
            return Json(E_CommerceLib.Controller.ProductController.GetProductList().ToDataSourceResult(request));
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult EditingInline_Create([DataSourceRequest] DataSourceRequest request, ProductListingData product)
        {
            
            // Copies the grid row's editable fields into a new definition model. The nested
            // initializer sets ProductBarcode on the MainProductModel that the new model already
            // holds, so that object must exist after construction.
            E_CommerceLib.Controller.ProductController.AddProductById(
                new MainProductDefinitionModel()
                {
                    ProductDefinitionPrice = product.ProductDefinitionPrice,
                    ProductDefinitionExPrice = product.ProductDefinitionExPrice,
                    ProductDefinitionName = product.ProductDefinitionName,
                    ProductDefinitionCode = product.ProductDefinitionCode,
                    ProductDefinitionStock = product.ProductDefinitionStock,
                    ProductDefinitionTaxRate = product.ProductDefinitionTaxRate,
                    ProductDefinitionIsValid = product.ProductDefinitionIsValid,
                    MainProductModel = { ProductBarcode = product.Barcode }
                }
                , "0");
            
            // Echoes the posted row back together with ModelState, so the grid shows the row and
            // any validation errors.
            return Json((new ProductListingData[] { product }).ToDataSourceResult(request, ModelState));
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult EditingInline_Update([DataSourceRequest] DataSourceRequest request, ProductListingData product)
        {
            // Same mapping as create, plus the ProductDefinitionId that selects the product to
            // change.
            E_CommerceLib.Controller.ProductController.UpdateProductById( new MainProductDefinitionModel()
                {
                    ProductDefinitionId = product.ProductDefinitionId,
                    ProductDefinitionPrice = product.ProductDefinitionPrice,
                    ProductDefinitionExPrice = product.ProductDefinitionExPrice,
                    ProductDefinitionName = product.ProductDefinitionName,
                    ProductDefinitionCode = product.ProductDefinitionCode,
                    ProductDefinitionStock = product.ProductDefinitionStock,
                    ProductDefinitionTaxRate = product.ProductDefinitionTaxRate,
                    ProductDefinitionIsValid = product.ProductDefinitionIsValid,
                    MainProductModel = { ProductBarcode = product.Barcode }
                }
                , "0");

            return Json((new ProductListingData[] { product }).ToDataSourceResult(request, ModelState));
        }

        /// <summary>
        /// Row 0 holds a four-cell banner, row 1 the headers, and products start at row 2. The
        /// second sheet lists department IDs and names from row 1, as a reference for column 9.
        /// UploadExcel reads back exactly these column positions.
        /// </summary>
        public FileResult ExportExcel()
        {
            // A fresh GUID names the saved copy, so concurrent exports do not overwrite each
            // other.
            String sGuid = System.Guid.NewGuid().ToString();
            int rowIndex = 2;

            // The template is read from disk on every call, and it needs at least two sheets
            // because both are indexed directly.
            Workbook workbook = Workbook.ReadFile(Server.MapPath("~/Content/excel/product_template.xlsx"));
            Sheet firstSheet = workbook.Sheets[0];
            Sheet secondSheet = workbook.Sheets[1];

            firstSheet[0, 0].Value = "SARI";
            firstSheet[0, 1].Value = "RENKLİ";
            firstSheet[0, 2].Value = "KISIMLARI";
            firstSheet[0, 3].Value = "DEĞİŞTİRMEYİNİZ";

            //ilk sheet
            firstSheet[1, 0].Value = "ID";
            // Every header cell and every ID cell in this method gets this same solid fill.
            firstSheet[1, 0].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 1].Value = "ÜRÜN ADI";
            firstSheet[1, 1].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 2].Value = "ÜRÜN AÇIKLAMASI";
            firstSheet[1, 2].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 3].Value = "ÜRÜN KODU";
            firstSheet[1, 3].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 4].Value = "BARKOD";
            firstSheet[1, 4].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 5].Value = "FİYAT";
            firstSheet[1, 5].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 6].Value = "İNDİRİMLİ FİYAT";
            firstSheet[1, 6].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 7].Value = "KDV ORANI";
            firstSheet[1, 7].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 8].Value = "GEÇERLİ";
            firstSheet[1, 8].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 9].Value = "DEPARTMAN ID";
            firstSheet[1, 9].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            firstSheet[1, 10].Value = "STOK";
            firstSheet[1, 10].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            //ilk sheet bitti

            //ikinci sheet
            secondSheet[0, 0].Value = "DEPARTMAN ID";
            secondSheet[0, 0].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            secondSheet[0, 1].Value = "DEPARTMAN ADI";
            secondSheet[0, 1].Style.Fill = new CellFill
            {
                Pattern = FillPattern.Solid,
                Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
            };
            //ikinci sheet bitti

            List<ProductListingData> productList = E_CommerceLib.Controller.ProductController.GetProductList();

            // rowIndex starts at 2, so with three products rows 2, 3 and 4 are filled.
            foreach (ProductListingData pl in productList)
            {
                firstSheet[rowIndex, 0].Value = pl.ProductDefinitionId;
                firstSheet[rowIndex, 0].Style.Fill = new CellFill
                {
                    Pattern = FillPattern.Solid,
                    Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
                };

                firstSheet[rowIndex, 1].Value = pl.ProductDefinitionName;
                firstSheet[rowIndex, 2].Value = pl.ProductDefinitionExplanation;
                firstSheet[rowIndex, 3].Value = pl.ProductDefinitionCode;
                firstSheet[rowIndex, 4].Value = pl.Barcode;
                firstSheet[rowIndex, 5].Value = pl.ProductDefinitionPrice;
                firstSheet[rowIndex, 6].Value = pl.ProductDefinitionExPrice;
                firstSheet[rowIndex, 7].Value = pl.ProductDefinitionTaxRate;
                // Written as "1" or "0" to match UploadExcel, which treats only "1" as valid.
                firstSheet[rowIndex, 8].Value = pl.ProductDefinitionIsValid ? "1" : "0";
                // One department lookup per product row.
                firstSheet[rowIndex, 9].Value = E_CommerceLib.Controller.ProductController.GetProductDepartmentId(pl.ProductDefinitionId);
                firstSheet[rowIndex, 10].Value = pl.ProductDefinitionStock;

                rowIndex++;
            }


            IQueryable<Department> departmentList = CategoryController.GetValidDepartment();
            // Reset to 1 because the department sheet has a single header row at 0.
            rowIndex = 1; 
            foreach (Department department in departmentList)
            {
                secondSheet[rowIndex, 0].Value = department.Id;
                secondSheet[rowIndex, 0].Style.Fill = new CellFill
                {
                    Pattern = FillPattern.Solid,
                    Foreground = new Codaxy.Xlio.Color(new byte[] { 255, 255, 255, 0 })
                };
                // A department with an empty name keeps its ID but gets a blank name cell.
                // Otherwise GetDepartmentNameHierarchy builds the name shown.
                if (!string.IsNullOrEmpty(department.Name))
                    secondSheet[rowIndex, 1].Value = CategoryController.GetDepartmentNameHierarchy(department.Id, department.Name);

                rowIndex++;
            }
            


            // The workbook is saved to disk first and then reopened as the stream the file result
            // sends. MVC's FileStreamResult disposes that stream after writing the response.
            workbook.Save(Server.MapPath("~/Content/excel-export/" + sGuid + ".xlsx"));
            FileStream fs = new FileStream(Server.MapPath("~/Content/excel-export/" + sGuid + ".xlsx"), FileMode.Open);

            // The download is always named product.xlsx, whatever GUID was used on disk.
            return File(fs, "application/vnd.ms-excel", "product.xlsx");
        }

        /// <summary>
        /// Reads rows from 0 and stops at the first row whose column 1 is empty. In an exported
        /// file, row 0 (banner) and row 1 (header "ID") fail the integer parse of column 0 and
        /// match neither branch below, so processing starts with the data at row 2.
        /// </summary>
        [HttpPost]
        public ActionResult UploadExcel(HttpPostedFileBase excelFile)
        {
            int rowIndex = 0;
            int id = 0;
            string errorMessage = "";
            // The scope wraps the whole try/catch, and Complete runs only after every row has gone
            // through. An exception anywhere leaves the scope uncompleted, so any work enlisted in
            // the ambient transaction is rolled back.
            using (TransactionScope transaction = new TransactionScope())
            try
            {
                // A missing or empty upload does nothing and renders Index without a message.
                if (excelFile != null && excelFile.ContentLength > 0)
                {
                    string guid = Guid.NewGuid().ToString() + ".xlsx";
                    string path = Path.Combine(Server.MapPath("~/Content/excel-upload/"), guid);
                    // The upload is written to disk under a GUID name, then opened by path with
                    // Workbook.ReadFile.
                    excelFile.SaveAs(path);
                    Workbook workbook = Workbook.ReadFile(path);
                    Sheet firstSheet = workbook.Sheets[0];

                    while (firstSheet[rowIndex, 1].Value != null)
                    {
                        // Empty-cell checks run for insert rows (empty ID) and update rows
                        // (numeric ID), and each missing field appends a message. The text is
                        // shown only if a later step throws, for example when reading an empty
                        // price cell below.
                        if (firstSheet[rowIndex, 0].Value == null || int.TryParse(firstSheet[rowIndex, 0].Value.ToString(), out id))
                        {
                            if (firstSheet[rowIndex, 1].Value == null) errorMessage += "dosya içerisinde ürün adı boş geçilen satır var,";
                            if (firstSheet[rowIndex, 3].Value == null) errorMessage += "dosya içerisinde ürün kodu boş geçilen satır var,";
                            if (firstSheet[rowIndex, 4].Value == null) errorMessage += "dosya içerisinde barcodu boş geçilen satır var,";
                            if (firstSheet[rowIndex, 5].Value == null) errorMessage += "dosya içerisinde fiyatı boş geçilen satır var,";
                            if (firstSheet[rowIndex, 6].Value == null) errorMessage += "dosya içerisinde eski fiyatı boş geçilen satır var,";
                            if (firstSheet[rowIndex, 7].Value == null) errorMessage += "dosya içerisinde KDV si boş geçilen satır var,";
                            if (firstSheet[rowIndex, 8].Value == null) errorMessage += "dosya içerisinde geçerlilik alanı boş geçilen satır var,";
                            if (firstSheet[rowIndex, 9].Value == null) errorMessage += "dosya içerisinde departman bilgisi boş geçilen satır var,";
                            if (firstSheet[rowIndex, 10].Value == null) errorMessage += "dosya içerisinde stok bilgisi boş geçilen satır var,";

                           // Drops the trailing comma after each row's checks; messages still
                           // accumulate across rows.
                           if(!string.IsNullOrEmpty(errorMessage)) errorMessage = errorMessage.Substring(0, errorMessage.Length - 1);
                        }

                        //update
                        if (firstSheet[rowIndex, 0].Value != null && int.TryParse(firstSheet[rowIndex, 0].Value.ToString(), out id))
                        {
                            // Column 9 is passed as the department argument. Validity is true only
                            // for the exact text "1". decimal.Parse and int.Parse use the server's
                            // current culture.
                            E_CommerceLib.Controller.ProductController.UpdateProductById(new MainProductDefinitionModel()
                            {
                                ProductDefinitionId = id,
                                ProductDefinitionPrice = decimal.Parse(firstSheet[rowIndex, 5].Value.ToString()),
                                ProductDefinitionExPrice = decimal.Parse(firstSheet[rowIndex, 6].Value.ToString()),
                                ProductDefinitionName = firstSheet[rowIndex, 1].Value.ToString(),
                                ProductDefinitionCode = firstSheet[rowIndex, 3].Value.ToString(),
                                ProductDefinitionStock = int.Parse(firstSheet[rowIndex, 10].Value.ToString()),
                                ProductDefinitionTaxRate = decimal.Parse(firstSheet[rowIndex, 7].Value.ToString()),
                                ProductDefinitionIsValid = (firstSheet[rowIndex, 8].Value.ToString().Equals("1") ? true : false),
                                MainProductModel = { ProductBarcode = firstSheet[rowIndex, 4].Value.ToString() }
                            }, firstSheet[rowIndex, 9].Value.ToString());

                        }
                        //insert
                        else if (firstSheet[rowIndex, 0].Value == null)
                        {
                            // Same mapping as the update, for rows with an empty ID cell. An ID
                            // that is present but not an integer matches neither branch, so that
                            // row is skipped.
                            E_CommerceLib.Controller.ProductController.AddProductById(new MainProductDefinitionModel()
                            {
                                ProductDefinitionPrice = decimal.Parse(firstSheet[rowIndex, 5].Value.ToString()),
                                ProductDefinitionExPrice = decimal.Parse(firstSheet[rowIndex, 6].Value.ToString()),
                                ProductDefinitionName = firstSheet[rowIndex, 1].Value.ToString(),
                                ProductDefinitionCode = firstSheet[rowIndex, 3].Value.ToString(),
                                ProductDefinitionStock = int.Parse(firstSheet[rowIndex, 10].Value.ToString()),
                                ProductDefinitionTaxRate = decimal.Parse(firstSheet[rowIndex, 7].Value.ToString()),
                                ProductDefinitionIsValid = (firstSheet[rowIndex, 8].Value.ToString().Equals("1") ? true : false),
                                MainProductModel = { ProductBarcode = firstSheet[rowIndex, 4].Value.ToString() }
                            }, firstSheet[rowIndex, 9].Value.ToString());
                        }

                        rowIndex++;
                    }
                    transaction.Complete();
                    // Reached only after every row was processed and the transaction was
                    // completed.
                    TempData["Success_Message"] = "İşleminiz başarılı bir şekilde gerçekeşti";
                }
            }
            catch (Exception e)
            {
                Extension.Log(e, "UploadExcel");
                // Shows the collected empty-field messages when there are any, otherwise a general
                // error text.
                TempData["Error_Message"] = string.IsNullOrEmpty(errorMessage) ? "İşlem sırasında bir hata meydana geldi." : errorMessage;
            }

            // Renders Index directly instead of redirecting, so the TempData message is available
            // to this same response.
            return View("Index");
        }

        [HttpPost]
        public ActionResult UploadImage(ProductModel productModel, HttpPostedFileBase imageFile)
        {
            try
            {
                if (imageFile != null && imageFile.ContentLength > 0)
                {
                    // The file name depends only on the product name: its SafeText form plus .jpg.
                    string fileName = Extension.SafeText(productModel.ProductDefinitionName) + ".jpg";
                    string path = Path.Combine(Server.MapPath("~/Content/ProductImage"), fileName);

                    // Deleting first makes the new upload replace an existing image of the same
                    // name.
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);

                    imageFile.SaveAs(path);
                    // Stores the bare file name, which is relative to Content/ProductImage.
                    E_CommerceLib.Controller.ProductController.SaveProductImagePath(productModel.ProductDefinitionId, fileName);
                    TempData["Success_Message"] = productModel.ProductDefinitionName + " ürünü için resim ekleme işleminiz başarılı bir şekilde gerçekleşti.";
                }
            }
            catch (Exception e)
            {
                
                TempData["Error_Message"] = "İşlem sırasında bir hata meydana geldi.";
                Extension.Log(e, "UploadImage");
            }

            // Returns to the product's detail page whether the upload succeeded, failed or was
            // empty.
            return RedirectToAction("ProductDetail", new { Id = productModel.ProductDefinitionId });
        }

        public ActionResult ProductDetail(int Id)
        {
            ProductModel productModel = new ProductModel();
            E_CommerceLib.Controller.ProductController pmodel = new E_CommerceLib.Controller.ProductController();
            // GetProductDefinition returns a new library ProductController, which replaces the
            // empty instance and is then bound into the view model.
            pmodel = pmodel.GetProductDefinition(Id);
            productModel.departmentNames = E_CommerceLib.Controller.ProductController.GetProductDepartmentName(Id);
            productModel.bindProductModel(pmodel);
            return View(productModel);
        }

        /// <summary>
        /// Lists every file in Crude_Photo with the barcode taken from its name and the product
        /// name looked up for that barcode.
        /// </summary>
        public ActionResult BatchImageUpload()
        {
            ProductModel productModel = new ProductModel();
            List<ProductModel> images = new List<ProductModel>();
            ProductModel pModel = null;
            string filepath = Server.MapPath("~/Content/Crude_Photo");
            string barcode = null;

            foreach (string currentfile in Directory.EnumerateFiles(filepath))
            {
                // The barcode is the file name up to the first dot: "12345.jpg" gives "12345" and
                // "12345-2.jpg" gives "12345-2".
                barcode = Path.GetFileName(currentfile).Split('.')[0];
                string productName = E_CommerceLib.Controller.ProductController.getProductNameByBarcode(barcode);
                pModel = new ProductModel();
                pModel.ProductDefinitionName = productName;
                pModel.MainProductModel.ProductBarcode = barcode;
                pModel.ProductDefinitionImagePath = Path.GetFileName(currentfile);
                images.Add(pModel);
            }

            productModel.imagesList = images;

            return View(productModel);
        }

        /// <summary>
        /// Returns JSON "1" when the crude photo was converted and stored, "0" when
        /// SaveProductImage gave no name, and "-1" on any exception, including a rejected path.
        /// </summary>
        public ActionResult MatchImage(string barcode,string filePath)
        {
            string result = "";
            string _tempImageName = "";
            try
            {
                string crudePhotoFolder = Server.MapPath("~/Content/Crude_Photo/");
                string pathUploadFile = crudePhotoFolder + filePath;

                // filePath comes from the request, so its resolved path must stay under
                // Crude_Photo. A value like "..\other\a.jpg" resolves outside and throws.
                if (string.IsNullOrEmpty(filePath) || !IsInsideFolder(crudePhotoFolder, pathUploadFile))
                    throw new ArgumentException("filePath");

                // A dash separates the barcode from an image number: "12345-2" saves image 2 of
                // barcode 12345, and a plain barcode saves image 1. A non-numeric part after the
                // dash throws in Convert.ToInt32.
                if (barcode.Contains("-"))
                {
                    var barcodes = barcode.Split('-');
                    _tempImageName = E_CommerceLib.Controller.ProductController.SaveProductImage(barcodes[0], Convert.ToInt32(barcodes[1]));
                }
                else
                {
                    _tempImageName = E_CommerceLib.Controller.ProductController.SaveProductImage(barcode, 1);
                }

               

                // An empty name means no match, so the crude file stays and "0" is returned.
                if (!string.IsNullOrEmpty(_tempImageName))
                {
                    var fileName = Extension.SafeText(_tempImageName) + ".jpg";
                    string path = Server.MapPath("~/Content/ProductImage/") + fileName;

                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);

                    // Decodes the crude image and re-encodes it as JPEG under ProductImage,
                    // replacing any file of the same name.
                    using (Bitmap bimg = new System.Drawing.Bitmap(pathUploadFile))
                    {
                        bimg.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // A Bitmap keeps its source file locked until it is disposed, so disposing
                        // here lets the crude file be deleted just below.
                        bimg.Dispose();

                        // Once matched, the crude file is gone from the BatchImageUpload list.
                        if (System.IO.File.Exists(pathUploadFile) && _tempImageName.Length > 0)
                            System.IO.File.Delete(pathUploadFile);

                        result = "1";
                    }
                }
                else result = "0";

            }
            catch (Exception e)
            {
                Extension.Log(e, "MatchImage");
                result = "-1";
            }

            return Json(result,JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Resolves both paths to full form and compares them by prefix, ignoring case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The base always ends in exactly one separator, so a sibling folder such as
            // Crude_Photo2 does not count as inside Crude_Photo.
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}

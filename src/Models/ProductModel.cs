/*
 * Product view model whose bindProductModel copies a ProductController's definition fields into a
 * nested ProductModel, adding display defaults and formatted price strings.
 */
using System.Collections.Generic;
using System.Web;
using E_CommerceLib.Controller;
using E_CommerceLib.Model;

namespace E_Commerce_Backoffice.Models
{
    public class ProductModel : MainProductDefinitionModel
    {
        public ProductModel productModel { get; set; }
        public List<ProductModel> imagesList { get; set; }
        public string strPrice { get; set; }
        public string strExPrice { get; set; }
        public string departmentNames { get; set; }
        public string crudeImagePath { get; set; }


        /// <summary>
        /// Only the nested productModel is filled, and each call replaces any earlier one; this
        /// instance's own properties stay unchanged.
        /// </summary>
        public void bindProductModel(ProductController controller) {
            // A null or empty explanation shows as "-". The MainProductModel initializer has no
            // new, so it sets ProductBarcode on the instance the fresh ProductModel already holds.
            // "#.00" gives two decimals but drops a zero integer part: 12.5 becomes "12.50" and
            // 0.5 becomes ".50".
            productModel = new ProductModel
            {
                ProductDefinitionName = controller.ProductDefinitionName,
                ProductDefinitionId = controller.ProductDefinitionId,
                ProductDefinitionCode = controller.ProductDefinitionCode,
                ProductDefinitionImagePath = controller.ProductDefinitionImagePath,
                ProductDefinitionExplanation = !string.IsNullOrEmpty(controller.ProductDefinitionExplanation) ? controller.ProductDefinitionExplanation : "-",
                ProductDefinitionStock = controller.ProductDefinitionStock,
                ProductDefinitionPrice = controller.ProductDefinitionPrice,
                ProductDefinitionExPrice = controller.ProductDefinitionExPrice,
                MainProductModel = {
                    ProductBarcode=controller.MainProductModel.ProductBarcode
                },
                strPrice = controller.ProductDefinitionPrice.ToString("#.00"),
                strExPrice = controller.ProductDefinitionExPrice.ToString("#.00"),
            };
        }
    }
}

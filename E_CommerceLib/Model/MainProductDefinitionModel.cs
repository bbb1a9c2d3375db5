/*
 * Product definition values passed between pages and ProductController. The barcode sits in the
 * nested MainProductModel, which starts as a new instance, so MainProductModel.ProductBarcode can
 * be set without a null check first.
 */
namespace E_CommerceLib.Model
{
    public class MainProductDefinitionModel
    {
        public int ProductDefinitionId { get; set; }
        public string ProductDefinitionName { get; set; }
        public string ProductDefinitionCode { get; set; }
        public string ProductDefinitionExplanation { get; set; }
        /// <summary>
        /// The image file name as stored in the ImagePath column.
        /// </summary>
        public string ProductDefinitionImagePath { get; set; }
        public int ProductDefinitionStock { get; set; }
        public decimal ProductDefinitionPrice { get; set; }
        public decimal ProductDefinitionExPrice { get; set; }
        public decimal ProductDefinitionTaxRate { get; set; }
        public bool ProductDefinitionIsValid { get; set; }
        public MainProductModel MainProductModel { get; set; } = new MainProductModel();
    }
}

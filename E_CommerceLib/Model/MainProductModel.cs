/*
 * Holds only the product's barcode, nested in MainProductDefinitionModel.
 */
namespace E_CommerceLib.Model
{
    public class MainProductModel
    {
        public string ProductBarcode { get; set; }
    }
}

/*
 * One line of an order, with the product's name joined in from ProductDefinition. A cancelled line
 * is still listed but drops out of the order's total.
 */
namespace E_Commerce.Data
{
    public class SaleDetail
    {
        public int Id { get; set; }
        public int SaleId { get; set; }
        public string ProductName { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public bool IsCancelled { get; set; }
    }
}

/*
 * Checks the order pages over HTTP and SaleController directly, against seeded orders: order 3 for
 * Zeynep Kaya in status 3, and order 6 already paid. Orders are moved and lines cancelled in the
 * database, so these tests change the seeded data.
 */
using E_CommerceLib.Controller;
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class OrderTests : WebTest
    {
        [Fact]
        public void ListShowsTheOrdersOfOneStatus()
        {
            Assert.Contains("Kargo Bekleyen Sipari", Get("/Order/Index/3"));
            // Order_Read returns one page of orders in the requested status as JSON.
            Assert.Contains("{\"Id\":3,\"CustomerName\":\"Zeynep Kaya\"", Get("/Order/Order_Read/3?page=1&pageSize=20"));
        }

        [Fact]
        public void TickedOrdersMoveOnToTheNextStatus()
        {
            // Order 1 moves from status 1 to 2.
            Post("/Order/ChangeOrderStatus", "saleIds", "1", "orderStatus", "1");
            Assert.Contains("{\"Id\":1,", Get("/Order/Order_Read/2?page=1&pageSize=20"));
        }

        [Fact]
        public void OnlyOrdersInAStatusWithANextOneMove()
        {
            SaleController sale = new SaleController();
            // 5 maps to 6 in NextStatus, so order 4 moves on.
            sale.UpdateSaleStatus("4", 5);
            // 9 has no next status, so order 5 stays.
            sale.UpdateSaleStatus("5", 9);
            // Order 3 is in status 3, not 2, so the status guard leaves it.
            sale.UpdateSaleStatus("3", 2);
            Assert.Contains(SaleController.GetOrderList(6), s => s.Id == 4);
            Assert.Contains(SaleController.GetOrderList(9), s => s.Id == 5);
            Assert.Contains(SaleController.GetOrderList(3), s => s.Id == 3);
        }

        [Fact]
        public void DetailShowsTheLinesAndWhatTheCustomerOwes()
        {
            string page = Get("/Order/OrderDetail/3");
            Assert.Contains("Zeynep Kaya", page);
            Assert.Contains("<td>Yazlık Elbise</td><td>2</td><td>199.90</td>", page);
            Assert.Contains("<span id=\"total\">5398.80</span>", page);
            // Nothing has been paid, so the remaining amount equals the total.
            Assert.Contains("<span id=\"remaining\">5398.80</span>", page);
            Assert.Contains("tahsil edilecek", page);
        }

        [Fact]
        public void CancellingALineOfAPaidOrderTurnsItToARefund()
        {
            Assert.Contains("deme tamam", Get("/Order/OrderDetail/6"));
            Assert.Contains("İptal edildi", Get("/Order/CancelSaleDetail?saleDetailId=12&saleId=6"));
            // Cancelling a line of order 6 must not change order 3's total.
            Assert.Contains("<span id=\"total\">5398.80</span>", Get("/Order/ReloadOrderSummary?saleId=3"));
            string summary = Get("/Order/ReloadOrderSummary?saleId=6");
            Assert.Contains("<span id=\"total\">199.90</span>", summary);
            // Only 199.90 of lines remain while 548.90 was paid, so 199.90 - 548.90 = -349.00,
            // shown as a refund.
            Assert.Contains("<span id=\"remaining\">-349.00</span>", summary);
            Assert.Contains("iade edilecek", summary);
        }
    }
}

/*
 * Checks that the home page and the content page render, the latter with a link to order status
 * 10.
 */
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class HomeTests : WebTest
    {
        [Fact]
        public void HomeAndContentPagesAnswer()
        {
            Assert.Contains("<h1>Yönetim Paneli</h1>", Get("/"));
            Assert.Contains("href=\"/Order/Index/10\"", Get("/Content/Index"));
        }
    }
}

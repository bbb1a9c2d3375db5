/*
 * Exercises image upload over HTTP: a single product image, and batch photos in the crude photo
 * folder that are matched to products by barcode. The test photos are tiny PNGs made in memory.
 * The checks look at the pages' HTML and at the files left in the two folders.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class ImageTests : WebTest
    {
        /// <summary>
        /// Raw uploads wait in Crude_Photo; matched images end up in ProductImage.
        /// </summary>
        static readonly string CrudePhoto = Path.Combine(Src, "Content/Crude_Photo/"), ProductImage = Path.Combine(Src, "Content/ProductImage/");

        /// <summary>
        /// An 8 by 8 bitmap saved as PNG bytes.
        /// </summary>
        static byte[] Photo()
        {
            using (Bitmap bitmap = new Bitmap(8, 8))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void UploadedImageShowsOnTheDetailPage()
        {
            string page = Post("/Product/UploadImage", new MultipartFormDataContent {
                { new StringContent("2"), "ProductDefinitionId" }, { new StringContent("Keten Gömlek"), "ProductDefinitionName" }, { new ByteArrayContent(Photo()), "imageFile", "photo.png" } });
            // The saved file name comes from the product name: "Keten Gömlek" gives
            // "keten-gomlek.jpg", with ö turned to o and the space to "-".
            Assert.Contains("<img src=\"/Content/ProductImage/keten-gomlek.jpg\"", page);
            Assert.True(File.Exists(ProductImage + "keten-gomlek.jpg"));
        }

        [Fact]
        public void PhotosAreListedAndMatchedByBarcode()
        {
            File.WriteAllBytes(CrudePhoto + "8690000000035.png", Photo());
            // A second photo of the same product carries a "-2" suffix after the barcode.
            File.WriteAllBytes(CrudePhoto + "8690000000035-2.png", Photo());
            Assert.Contains("<td>8690000000035</td><td>Akıllı Telefon</td>", Get("/Product/BatchImageUpload"));
            // "1" means the photo was matched to a product.
            Assert.Equal("\"1\"", Get("/Product/MatchImage?barcode=8690000000035&filePath=8690000000035.png"));
            Assert.Equal("\"1\"", Get("/Product/MatchImage?barcode=8690000000035-2&filePath=8690000000035-2.png"));
            // A matched photo is removed from the crude folder.
            Assert.False(File.Exists(CrudePhoto + "8690000000035.png"));
            // Saved as JPEG although a PNG was uploaded, named after the product with the "-2"
            // suffix.
            Assert.Equal(ImageFormat.Jpeg, Image.FromFile(ProductImage + "akilli-telefon-2.jpg").RawFormat);
            // Only the first photo becomes the product's image.
            Assert.Contains("<img src=\"/Content/ProductImage/akilli-telefon.jpg\"", Get("/Product/ProductDetail/3"));
        }

        [Fact]
        public void PhotoOfAnUnknownBarcodeIsNotMatched()
        {
            File.WriteAllBytes(CrudePhoto + "1111111111111.png", Photo());
            // "0" for a barcode no product has; the photo stays in place, so the test deletes it
            // itself.
            Assert.Equal("\"0\"", Get("/Product/MatchImage?barcode=1111111111111&filePath=1111111111111.png"));
            Assert.True(File.Exists(CrudePhoto + "1111111111111.png"));
            File.Delete(CrudePhoto + "1111111111111.png");
        }
    }
}

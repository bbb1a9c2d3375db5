/*
 * Holds a piece of content with its content type and title.
 */
using System.Web;

namespace E_Commerce_Backoffice.Models
{
    public class ContentModel
    {

        public string content { get; set; }

        public string contentType { get; set; }

        public string title { get; set; }

    }
}

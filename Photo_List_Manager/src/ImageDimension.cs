using System.Drawing;
using System.IO;

namespace Photo_List_Manager
{
    static class ImageDimension
    {
        /// <summary>
        /// The width and height stored in the image file.
        /// </summary>
        public static Size GetDimensions(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (Image image = Image.FromStream(stream, false, false))
            {
                return image.Size;
            }
        }
    }
}

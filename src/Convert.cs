/*
 * Converts one image file to another format chosen by a lowercase extension string, writing the
 * result either beside the source or into a given folder. Each CreateImage overload maps the
 * string to an encoder, decodes the whole file from memory and hands the image to SaveImage. Any
 * failure is shown in a message box and reported to the caller as false.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BatchImageConverter
{
    class Convert
    {
        public Convert() { }

        /// <summary>
        /// Writes into the source's own folder, so "C:\pics\a.png" with "jpg" becomes
        /// "C:\pics\a.jpg"; a format equal to the old extension overwrites the source.
        /// </summary>
        public Boolean CreateImage(String fileName, String format)
        {
            String fileNameNew = Path.GetFileNameWithoutExtension(fileName);
            String location = Path.GetDirectoryName(fileName);

            // Matching is exact and case-sensitive, so any other string, such as "JPG", keeps this
            // BMP encoder.
            ImageFormat frm = ImageFormat.Bmp;

            switch (format)
            {
                case "png": frm = ImageFormat.Png; break;
                case "bmp": frm = ImageFormat.Bmp; break;
                case "emf": frm = ImageFormat.Emf; break;
                case "exif": frm = ImageFormat.Exif; break;
                case "gif": frm = ImageFormat.Gif; break;
                case "ico": frm = ImageFormat.Icon; break;
                case "jpg": frm = ImageFormat.Jpeg; break;
                case "tiff": frm = ImageFormat.Tiff; break;
                case "wmf": frm = ImageFormat.Wmf; break;
            }

            // The extension is the format string as given, so "JPG" still yields ".JPG" over BMP
            // data.
            fileNameNew += "." + format;

            try
            {
                // Reading the file into memory keeps no lock on it, so the output may replace it.
                using (Image i = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    SaveImage(i, Path.Combine(location, fileNameNew), frm);
                }

            }
            catch (Exception x)
            {
                // Reading, decoding and saving errors all end here.
                MessageBox.Show(x.Message, "Error saving file " + Path.GetFileNameWithoutExtension(fileName), MessageBoxButtons.OK, MessageBoxIcon.Stop);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the two-argument overload, except that the output goes into location instead of
        /// the source's folder.
        /// </summary>
        public Boolean CreateImage(String fileName, String location, String format)
        {
            String fileNameNew = Path.GetFileNameWithoutExtension(fileName);

            ImageFormat frm = ImageFormat.Bmp;

            switch (format)
            {
                case "png": frm = ImageFormat.Png; break;
                case "bmp": frm = ImageFormat.Bmp; break;
                case "emf": frm = ImageFormat.Emf; break;
                case "exif": frm = ImageFormat.Exif; break;
                case "gif": frm = ImageFormat.Gif; break;
                case "ico": frm = ImageFormat.Icon; break;
                case "jpg": frm = ImageFormat.Jpeg; break;
                case "tiff": frm = ImageFormat.Tiff; break;
                case "wmf": frm = ImageFormat.Wmf; break;
            }

            fileNameNew += "." + format;

            try
            {
                using (Image i = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    SaveImage(i, Path.Combine(location, fileNameNew), frm);
                }

            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message, "Error saving file " + Path.GetFileNameWithoutExtension(fileName), MessageBoxButtons.OK, MessageBoxIcon.Stop);

                return false;
            }

            return true;
        }

        /// <summary>
        /// There is no icon encoder, so an icon is written through Icon; other formats are saved as they are.
        /// </summary>
        private void SaveImage(Image i, String path, ImageFormat frm)
        {
            if (!frm.Equals(ImageFormat.Icon))
            {
                i.Save(path, frm);
                return;
            }

            // A Bitmap copy supplies GetHicon, and File.Create replaces any existing file at path.
            using (Bitmap b = new Bitmap(i))
            using (Icon icon = Icon.FromHandle(b.GetHicon()))
            using (FileStream s = File.Create(path))
            {
                icon.Save(s);
            }
        }
    }
}

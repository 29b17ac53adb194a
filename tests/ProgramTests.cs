/*
 * xUnit tests that run Program.Main on small generated images in a temporary folder and read each
 * output back to check its real encoded format. xUnit builds a new instance for every test, so the
 * constructor creates a fresh folder each time and Dispose deletes it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BatchImageConverter.Tests
{
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A random name gives each test instance its own folder, which Dispose removes together
        /// with every output.
        /// </summary>
        private readonly String folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ProgramTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private String MakeImage(String name, ImageFormat format)
        {
            String path = Path.Combine(folder, name);
            // A blank 4 by 3 bitmap is enough, since only the file format is checked.
            using (Bitmap bitmap = new Bitmap(4, 3))
            {
                bitmap.Save(path, format);
            }
            return path;
        }

        /// <summary>
        /// Returns the encoding stored in the file, whatever its extension; disposing the image
        /// releases the file lock before the folder is deleted.
        /// </summary>
        private ImageFormat FormatOf(String path)
        {
            using (Image image = Image.FromFile(path))
            {
                return image.RawFormat;
            }
        }

        [Fact]
        public void ConvertsBesideTheSources()
        {
            String[] args = { "png", MakeImage("a.bmp", ImageFormat.Bmp), MakeImage("b.gif", ImageFormat.Gif) };

            Assert.Equal(0, Program.Main(args));
            Assert.Equal(ImageFormat.Png, FormatOf(Path.Combine(folder, "a.png")));
            Assert.Equal(ImageFormat.Png, FormatOf(Path.Combine(folder, "b.png")));
        }

        [Fact]
        public void ConvertsIntoAFolder()
        {
            String output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            String[] args = { "jpg", "-o", output, MakeImage("a.bmp", ImageFormat.Bmp), MakeImage("b.png", ImageFormat.Png) };

            Assert.Equal(0, Program.Main(args));
            Assert.Equal(ImageFormat.Jpeg, FormatOf(Path.Combine(output, "a.jpg")));
            Assert.Equal(ImageFormat.Jpeg, FormatOf(Path.Combine(output, "b.jpg")));
        }

        [Fact]
        public void ShowsAnErrorAndGoesOnWithTheBatch()
        {
            String title = null;
            // This Windows Forms timer checks every 100 ms for an open form, records its title and
            // closes it, so the error window expected for the missing file does not wait for a
            // user.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                if (Application.OpenForms.Count > 0)
                {
                    title = Application.OpenForms[0].Text;
                    Application.OpenForms[0].Close();
                }
            };
            timer.Start();
            String[] args = { "png", Path.Combine(folder, "missing.bmp"), MakeImage("good.bmp", ImageFormat.Bmp) };

            // One of the two files fails, so Main returns 1, and the good file after it is still
            // converted.
            Assert.Equal(1, Program.Main(args));
            timer.Stop();
            Assert.Equal("Error saving file missing", title);
            Assert.Equal(ImageFormat.Png, FormatOf(Path.Combine(folder, "good.png")));
        }

        [Fact]
        public void ListedFormatsGetTheirEncoderAndOthersKeepBmp()
        {
            String source = MakeImage("a.png", ImageFormat.Png);

            Assert.Equal(0, Program.Main(new String[] { "gif", source }));
            Assert.Equal(0, Program.Main(new String[] { "raw", source }));
            Assert.Equal(0, Program.Main(new String[] { "ico", source }));
            Assert.Equal(ImageFormat.Gif, FormatOf(Path.Combine(folder, "a.gif")));
            Assert.Equal(ImageFormat.Icon, FormatOf(Path.Combine(folder, "a.ico")));
            // The test expects an unlisted extension such as raw to be written with BMP encoding
            // under the requested name.
            Assert.Equal(ImageFormat.Bmp, FormatOf(Path.Combine(folder, "a.raw")));
        }
    }
}

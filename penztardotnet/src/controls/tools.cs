using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace penztardotnet.tools
{
    /// <summary>
    /// Shows one image file scaled to fit.
    /// </summary>
    public class imageviewusercontrol : UserControl
    {
        private readonly Image kep = new Image { Stretch = Stretch.Uniform };

        public imageviewusercontrol()
        {
            Content = kep;
        }

        /// <summary>
        /// GDI+ reads every image type DokView sends (wmf too); WPF shows a PNG copy of it.
        /// </summary>
        public void ImageLoad(string file)
        {
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(file))
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                kep.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }

    /// <summary>
    /// Shows a PDF in the system's browser control, which hands it to the installed PDF viewer.
    /// </summary>
    public class PdfUserControl : System.Windows.Forms.UserControl
    {
        private readonly System.Windows.Forms.WebBrowser browser = new System.Windows.Forms.WebBrowser { Dock = System.Windows.Forms.DockStyle.Fill };

        public PdfUserControl()
        {
            Controls.Add(browser);
        }

        public void LoadPdf(string file) => browser.Navigate(file);
    }
}

/*
 * Supplies a PNG image to markup by key, searching the ResourceManagers registered in the shared
 * static Managers list, then applying a size. The key gets ".png" appended when missing, and the
 * size defaults to 16 by 16.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Foundation.MarkupExtensions {
    /// <summary>
    /// Picture markup extension
    /// </summary>
    public class Picture : MarkupExtension {
        static Picture() {
            Managers = new List<ResourceManager>();
        }

        public Picture(string key) {
            Key = key.EndsWith(".png") ? key : key + ".png";
            Width = Height = 16;
        }

        public Picture(string key, int size) {
            Key = key.EndsWith(".png") ? key : key + ".png";
            Width = Height = size;
        }

        public static List<ResourceManager> Managers {
            get;
            private set;
        }

        /// <summary>
        /// Picture file key without extension ('e.g. cross')
        /// </summary>
        public string Key { get; set; }

        [DefaultValue(double.NaN)]
        public double Width { get; set; }
        
        [DefaultValue(double.NaN)]
        public double Height { get; set; }

        public override object ProvideValue(System.IServiceProvider serviceProvider) {

            // Managers are queried in list order and the last non-null result wins, so
            // later-registered managers override earlier ones. A result that is not an Image
            // yields null.
            var resultImage = Managers.Select(m => m.GetObject(Key)).LastOrDefault(v => v != null) as Image;
            if (resultImage == null)
                return null;

            // Constructors always set a number, so NaN arises only from assigning it afterwards.
            // In that case the image's own size is copied back.
            if (double.IsNaN(Height))
                Height = resultImage.Height;
            else
                resultImage.Height = Height;

            if (double.IsNaN(Width))
                Width = resultImage.Width;
            else
                resultImage.Width = Width;
            
            return resultImage;
        }
    }
}

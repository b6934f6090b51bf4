using System.Drawing;

namespace Pririro.MiniImpressoras
{
    /// <summary>
    /// Selects how pixels are sampled when an image is scaled.
    /// </summary>
    internal enum InterpolationMethod
    {
        NearestNeighbor,
        Bilinear,
        Bicubic
    };
    /// <summary>
    /// Lista das matrizes de dithering
    /// </summary>
    public enum BitmapDithering
    {
        Bayer,
        Burkes,
        FloydSteinberg,
        JarvisJudiceNinke,
        Sierra,
        StevensonArce,
        Stucki
    }
    /// <summary>
    /// Interface que engloba todos os tipos de filtros.
    /// </summary>
    internal interface IFilter
    {
        /// <summary>
        /// Takes a bitmap and returns the filtered result as a Bitmap.
        /// </summary>
        Bitmap Apply(Bitmap img);
    }
}

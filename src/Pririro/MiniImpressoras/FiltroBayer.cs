using System.Drawing;

namespace Pririro.MiniImpressoras
{
    /// <summary>
    /// Dithering ordenado: cada pixel é comparado com o limiar da matriz de Bayer 4x4 na sua
    /// posição.
    /// </summary>
    internal class FiltroBayer : IFilter
    {
        private static int[,] matriz = {
            { 0,  8,  2, 10},
            {12,  4, 14,  6},
            { 3, 11,  1,  9},
            {15,  7, 13,  5}};

        public Bitmap Apply(Bitmap img) {
            Bitmap resultado = new Bitmap(img.Width, img.Height);
            for(int y = 0; y < img.Height; y++) {
                for(int x = 0; x < img.Width; x++) {
                    // Luminância sobre fundo branco, para que o transparente não imprima.
                    Color c = img.GetPixel(x, y);
                    int cinza = 255 - (255 - (c.R * 299 + c.G * 587 + c.B * 114) / 1000) * c.A / 255;
                    // Limiares de 8 a 248: o branco nunca imprime e o preto sempre.
                    resultado.SetPixel(x, y, cinza < matriz[y % 4, x % 4] * 16 + 8 ? Color.Black : Color.White);
                }
            }
            return resultado;
        }
    }
}

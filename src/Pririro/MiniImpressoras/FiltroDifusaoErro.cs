using System.Drawing;

namespace Pririro.MiniImpressoras
{
    /// <summary>
    /// Dithering por difusão de erro: cada pixel vira preto ou branco e a diferença é espalhada
    /// nos vizinhos ainda não tratados, conforme os pesos do kernel.
    /// </summary>
    internal class FiltroDifusaoErro : IFilter
    {
        private int[,] kernel;
        private int divisor;

        /// <summary>
        /// A linha 0 do kernel é a do pixel atual, que fica na coluna do meio; o divisor é a soma
        /// dos pesos.
        /// </summary>
        public FiltroDifusaoErro(int[,] kernel) {
            this.kernel = kernel;
            foreach(int peso in kernel) {
                divisor += peso;
            }
        }

        public Bitmap Apply(Bitmap img) {
            int largura = img.Width, altura = img.Height, centro = kernel.GetLength(1) / 2;
            // Luminância sobre fundo branco, para que o transparente não imprima.
            float[,] cinza = new float[altura, largura];
            for(int y = 0; y < altura; y++) {
                for(int x = 0; x < largura; x++) {
                    Color c = img.GetPixel(x, y);
                    cinza[y, x] = 255 - (255 - (c.R * 299 + c.G * 587 + c.B * 114) / 1000) * c.A / 255;
                }
            }
            Bitmap resultado = new Bitmap(largura, altura);
            for(int y = 0; y < altura; y++) {
                for(int x = 0; x < largura; x++) {
                    bool preto = cinza[y, x] < 128;
                    float erro = cinza[y, x] - (preto ? 0 : 255);
                    resultado.SetPixel(x, y, preto ? Color.Black : Color.White);
                    // O erro que cairia fora da imagem é descartado.
                    for(int i = 0; i < kernel.GetLength(0); i++) {
                        for(int j = 0; j < kernel.GetLength(1); j++) {
                            int yv = y + i, xv = x + j - centro;
                            if(kernel[i, j] != 0 && yv < altura && xv >= 0 && xv < largura) {
                                cinza[yv, xv] += erro * kernel[i, j] / divisor;
                            }
                        }
                    }
                }
            }
            return resultado;
        }
    }
}

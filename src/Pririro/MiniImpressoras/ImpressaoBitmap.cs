using System.Drawing;

namespace Pririro.MiniImpressoras
{
    /// <summary>
    /// Imagem a ser impressa em preto e branco pela mini impressora.
    /// </summary>
    public class ImpressaoBitmap
    {
        private Bitmap bitmap;
        private BitmapDithering dithering;
        private QualidadeImpressao qualidadeImpressao = QualidadeImpressao.Normal;

        /// <summary>
        /// Cria a impressão da imagem, convertida em preto e branco pelo dithering informado.
        /// </summary>
        public ImpressaoBitmap(Bitmap bitmap, BitmapDithering dithering) {
            this.bitmap = bitmap;
            this.dithering = dithering;
        }

        /// <summary>
        /// Qualidade da impressão da imagem; Normal não envia comando de qualidade.
        /// </summary>
        public QualidadeImpressao QualidadeImpressao {
            set {
                this.qualidadeImpressao = value;
            }
            get {
                return this.qualidadeImpressao;
            }
        }

        /// <summary>
        /// Retorna a imagem em que cada pixel é Color.White ou Color.Black.
        /// </summary>
        public Bitmap GetBitmapDithered() {
            return CriarFiltro().Apply(bitmap);
        }

        /// <summary>
        /// Kernels de difusão de erro publicados: a linha 0 é a do pixel atual, que fica na coluna
        /// do meio; a soma dos pesos é o divisor.
        /// </summary>
        private IFilter CriarFiltro() {
            switch(dithering) {
                case BitmapDithering.Burkes:
                    return new FiltroDifusaoErro(new int[,] {{0, 0, 0, 8, 4}, {2, 4, 8, 4, 2}});
                case BitmapDithering.FloydSteinberg:
                    return new FiltroDifusaoErro(new int[,] {{0, 0, 7}, {3, 5, 1}});
                case BitmapDithering.JarvisJudiceNinke:
                    return new FiltroDifusaoErro(new int[,] {{0, 0, 0, 7, 5}, {3, 5, 7, 5, 3}, {1, 3, 5, 3, 1}});
                case BitmapDithering.Sierra:
                    return new FiltroDifusaoErro(new int[,] {{0, 0, 0, 5, 3}, {2, 4, 5, 4, 2}, {0, 2, 3, 2, 0}});
                case BitmapDithering.StevensonArce:
                    return new FiltroDifusaoErro(new int[,] {
                        {0, 0, 0, 0, 0, 32, 0},
                        {12, 0, 26, 0, 30, 0, 16},
                        {0, 12, 0, 26, 0, 12, 0},
                        {5, 0, 12, 0, 12, 0, 5}});
                case BitmapDithering.Stucki:
                    return new FiltroDifusaoErro(new int[,] {{0, 0, 0, 8, 4}, {2, 4, 8, 4, 2}, {1, 2, 4, 2, 1}});
                default:
                    return new FiltroBayer();
            }
        }
    }
}

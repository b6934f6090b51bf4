namespace Pririro.MiniImpressoras
{
    /// <summary>
    /// Caracter gráfico de 18 colunas por 9 pontos, impresso no modo gráfico de 9 pinos.
    /// </summary>
    public class CaracterGrafico
    {
        private bool[,] pontos;

        /// <summary>
        /// Cria o caracter a partir dos seus pontos: pontos[linha, coluna], linhas 0 a 8 (pontos 1
        /// a 9, de cima para baixo) e colunas 0 a 17.
        /// </summary>
        public CaracterGrafico(bool[,] pontos) {
            this.pontos = pontos;
        }

        /// <summary>
        /// Dois bytes por coluna: o primeiro com os pontos 1 a 8, o de cima no bit mais
        /// significativo, e o segundo com o ponto 9 no bit mais significativo.
        /// </summary>
        public byte[] GetComando() {
            byte[] comando = new byte[36];
            for(int coluna = 0; coluna < 18; coluna++) {
                for(int linha = 0; linha < 9; linha++) {
                    if(pontos[linha, coluna]) {
                        comando[coluna * 2 + linha / 8] |= (byte)(0x80 >> (linha % 8));
                    }
                }
            }
            return comando;
        }
    }
}

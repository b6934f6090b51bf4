using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Porta paralela aberta pelo driver da Pririro (\\.\PririroLPTn); o status vem do driver, por
    /// DeviceIoControl.
    /// </summary>
    internal class PortaParalela : PortaArquivo
    {
        /// <summary>
        /// Código do driver que devolve o byte de status da impressora.
        /// </summary>
        private const Int32 LER_STATUS = 1450004;

        public ErroPorta Open(string nome) {
            if(!AbrirArquivo(nome))
                return ErroPorta.ERRO_ABERTURA;
            return ErroPorta.OK;
        }

        /// <summary>
        /// Quando o driver não responde, dá 0, o status da impressora desligada.
        /// </summary>
        public int ReadStatus() {
            byte[] buffer = new byte[1];
            Int32 lidos = 0;
            DeviceIoControl(LER_STATUS, buffer, buffer.Length, ref lidos);
            return buffer[0];
        }

        /// <summary>
        /// Chama o driver sem dados de entrada; a resposta vem nos tamanho primeiros bytes de buffer.
        /// </summary>
        public bool DeviceIoControl(int codigo, byte[] buffer, int tamanho, ref int lidos) {
            return ComAPI.DeviceIoControl(handle, codigo, null, 0, buffer, tamanho, ref lidos, IntPtr.Zero);
        }
    }
}

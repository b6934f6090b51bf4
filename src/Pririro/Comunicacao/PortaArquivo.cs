using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Porta aberta como arquivo, com CreateFile de ComAPI: a base das portas serial e paralela.
    /// As falhas voltam no valor de retorno.
    /// </summary>
    internal class PortaArquivo
    {
        private const Int32 GENERIC_READ_WRITE = unchecked((Int32)0xC0000000);
        private const Int32 OPEN_EXISTING = 3;

        protected IntPtr handle = new IntPtr(-1);

        public Boolean IsOpen {
            get {
                return handle != new IntPtr(-1);
            }
        }

        /// <summary>
        /// Abre a porta para leitura e escrita; false quando CreateFile não a abre.
        /// </summary>
        protected bool AbrirArquivo(string nome) {
            handle = ComAPI.CreateFile(nome, GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            return IsOpen;
        }

        /// <summary>
        /// Fechar uma porta que não abriu não é erro.
        /// </summary>
        public bool Close() {
            if(!IsOpen)
                return true;
            bool resultado = ComAPI.CloseHandle(handle);
            handle = new IntPtr(-1);
            return resultado;
        }

        public bool Write(byte[] buffer) {
            Int32 escritos;
            return ComAPI.WriteFile(handle, buffer, buffer.Length, out escritos, IntPtr.Zero) && escritos == buffer.Length;
        }
    }
}

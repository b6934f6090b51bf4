using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Porta paralela aberta pelo driver da Pririro (\\.\PririroLPTn); o status vem do driver, por
    /// DeviceIoControl.
    /// </summary>
    internal class PortaParalela
    {
        private const Int32 GENERIC_READ_WRITE = unchecked((Int32)0xC0000000);
        private const Int32 OPEN_EXISTING = 3;
        /// <summary>
        /// Código do driver que devolve o byte de status da impressora.
        /// </summary>
        private const Int32 LER_STATUS = 1450004;

        private IntPtr handle = new IntPtr(-1);

        public Boolean IsOpen {
            get {
                return handle != new IntPtr(-1);
            }
        }

        public ErroPorta Open(string nome) {
            handle = ComAPI.CreateFile(nome, GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if(!IsOpen)
                return ErroPorta.ERRO_ABERTURA;
            return ErroPorta.OK;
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

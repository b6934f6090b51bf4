using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Porta USB sobre UsbAPI; o usbapi.dll acha a impressora sozinho, sem nome de porta.
    /// </summary>
    internal class PortaUSB
    {
        /// <summary>
        /// Tempo máximo, em milissegundos, que uma leitura espera pelo byte pedido.
        /// </summary>
        private const Int32 TIMEOUT_LEITURA = 500;

        private bool aberta = false;

        public Boolean IsOpen {
            get {
                return aberta;
            }
        }

        public bool Open() {
            aberta = UsbAPI.Open();
            return aberta;
        }

        /// <summary>
        /// Fechar uma porta que não abriu não é erro.
        /// </summary>
        public bool Close() {
            if(!aberta)
                return true;
            aberta = false;
            return UsbAPI.Close();
        }

        public bool Write(byte[] buffer) {
            Int32 escritos;
            return UsbAPI.Write(buffer, buffer.Length, out escritos) && escritos == buffer.Length;
        }

        /// <summary>
        /// Lê um byte; lidos fica 0 quando o tempo de leitura se esgota sem resposta.
        /// </summary>
        public bool Read(out byte dado, out Int32 lidos) {
            byte[] buffer = new byte[1];
            bool resultado = UsbAPI.Read(buffer, 1, out lidos, TIMEOUT_LEITURA);
            dado = buffer[0];
            return resultado;
        }

        public int GetStatus() {
            return (int)UsbAPI.GetUSBInterfaceStatus();
        }

        /// <summary>
        /// Descarta o que está nos buffers do usbapi.dll.
        /// </summary>
        public void Purge() {
            UsbAPI.ResetBuffer();
        }
    }
}

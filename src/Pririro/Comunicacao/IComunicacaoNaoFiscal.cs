using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Interface que puxa as funcionalidades de um objeto de comunicação com a MP-4200
    /// </summary>
    internal interface IComunicacaoNaoFiscal
    {
        Boolean IsOpen{ get; }
        void Open(String porta);
        void Close();
        byte ReadByte();
        void Write(byte[] buffer);
        void WriteByte(byte buffer);
        /// <summary>
        /// Returns the raw status byte; interpreting its bits is left to the caller.
        /// </summary>
        byte GetStatus();
        byte GetStatusGaveta();
	      /// <summary>
	      /// The timeout applies to the authentication operation on the given buffer.
	      /// </summary>
	      void AutenticarDocumento(Byte[] buffer, int timeout);
    }
}

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Resultado da abertura de uma porta.
    /// </summary>
    internal enum ErroPorta
    {
        OK,
        /// <summary>
        /// CreateFile não abriu a porta: ela não existe, está em uso ou a impressora não responde.
        /// </summary>
        ERRO_ABERTURA,
        /// <summary>
        /// A porta abriu, mas não aceitou a configuração da linha ou os tempos de leitura; ela é
        /// fechada de novo.
        /// </summary>
        ERRO_CONFIGURACAO
    }
}

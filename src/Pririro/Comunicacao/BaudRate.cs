namespace Pririro.Comunicacao
{
    /// <summary>
    /// Velocidade da porta serial em bits por segundo, o valor que vai no campo BaudRate do DCB.
    /// </summary>
    internal enum BaudRate
    {
        BR_9600 = 9600
    }
}

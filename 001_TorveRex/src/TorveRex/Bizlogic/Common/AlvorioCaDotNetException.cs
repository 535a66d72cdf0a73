using System;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>A failure of the CA key (certificate, signing, encryption) that the screens report as such.</summary>
    public class AlvorioCaDotNetException : Exception
    {
        public AlvorioCaDotNetException(string message) : base(message) { }
    }
}

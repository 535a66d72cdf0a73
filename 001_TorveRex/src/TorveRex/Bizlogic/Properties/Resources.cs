using System.Resources;

namespace TorveRex.Bizlogic.Properties
{
    /// <summary>The resources of TorveRex.Bizlogic (Properties/Resources.resx).</summary>
    public class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("TorveRex.Bizlogic.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>A blank document (one empty PDF page) that clears a preview.</summary>
        public static byte[] EmptyDoc { get { return (byte[])resourceManager.GetObject("EmptyDoc"); } }
    }
}

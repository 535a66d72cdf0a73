/*
 * Pairs filestream with a type string for an image cut call, set through the constructor or
 * setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ImageCutRequest
    {
        /// <summary>
        /// Held as a string, not a Stream, so any encoding of the file contents is left to the
        /// caller and consumer.
        /// </summary>
        private string filestream;
        private string type;
        public ImageCutRequest() { }

        public ImageCutRequest(string filestream, string type)
        {
            this.filestream = filestream;
            this.type = type;
        }

        public string getFilestream()
        {
            return filestream;
        }

        public void setFilestream(string filestream)
        {
            this.filestream = filestream;
        }

        public string getType()
        {
            return type;
        }

        public void setType(string type)
        {
            this.type = type;
        }
    }
}

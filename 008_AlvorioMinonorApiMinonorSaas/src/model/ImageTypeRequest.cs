/*
 * Carries only filestream, a string rather than a Stream, for an image type call; the
 * parameterless constructor leaves it null.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ImageTypeRequest
    {
        private string filestream;
        public ImageTypeRequest() { }

        public ImageTypeRequest(string filestream)
        {
            this.filestream = filestream;
        }

        public string getFilestream()
        {
            return filestream;
        }

        public void setFilestream(string filestream)
        {
            this.filestream = filestream;
        }
    }
}

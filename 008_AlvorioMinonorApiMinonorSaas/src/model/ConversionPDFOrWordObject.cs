/*
 * Carries one string, downloadurl, through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ConversionPDFOrWordObject
    {
        private string downloadurl;

        public string getDownloadurl()
        {
            return downloadurl;
        }

        public void setDownloadurl(string downloadurl)
        {
            this.downloadurl = downloadurl;
        }
    }
}

/*
 * Wraps one string, filecontent, exposed as getFileContent and setFileContent. It is null until
 * set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BZExcelObject
    {
        private string filecontent;

        public string getFileContent()
        {
            return filecontent;
        }

        public void setFileContent(string filecontent)
        {
            this.filecontent = filecontent;
        }
    }
}

/*
 * Carries one string, fileguid, through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BZExcelRequest
    {
        private string fileguid;

        public string getFileguid()
        {
            return fileguid;
        }

        public void setFileguid(string fileguid)
        {
            this.fileguid = fileguid;
        }
    }
}

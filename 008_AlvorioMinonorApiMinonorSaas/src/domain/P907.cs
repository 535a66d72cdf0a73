/*
 * A PDFModel with one tenderprice flag, separate from P904's field of the same name. It defaults
 * to false.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P907 : PDFModel
    {
        private bool tenderprice;

        public bool isTenderprice()
        {
            return tenderprice;
        }

        public void setTenderprice(bool tenderprice)
        {
            this.tenderprice = tenderprice;
        }
    }
}

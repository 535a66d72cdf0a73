/*
 * The hanghao field is public, so callers can read or write it directly as well as through the
 * accessors.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPBidinfoAwardinfoObject
    {
        public string hanghao;

        public string getHanghao()
        {
            return hanghao;
        }

        public void setHanghao(string hanghao)
        {
            this.hanghao = hanghao;
        }
    }
}

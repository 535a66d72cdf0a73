/*
 * A PDFModel with a single common flag, which is false until setCommon is called.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P903 : PDFModel
    {
        private bool common;

        public bool isCommon()
        {
            return common;
        }

        public void setCommon(bool common)
        {
            this.common = common;
        }
    }
}

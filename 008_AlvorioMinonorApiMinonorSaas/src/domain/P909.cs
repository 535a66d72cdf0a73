/*
 * Holds only a sealinfo flag and an isImage flag, both false until set. The pair mirrors P908's
 * without sharing storage or a base member.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P909 : PDFModel
    {
        private bool sealinfo;

        private bool isImage;

        public bool isSealinfo()
        {
            return sealinfo;
        }

        public void setSealinfo(bool sealinfo)
        {
            this.sealinfo = sealinfo;
        }

        public bool isIsImage()
        {
            return isImage;
        }

        public void setIsImage(bool isImage)
        {
            this.isImage = isImage;
        }
    }
}

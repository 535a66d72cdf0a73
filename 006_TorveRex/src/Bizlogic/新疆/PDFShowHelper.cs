/*
 * Decides whether a PDF open type is shown through the Cef viewer; it returns true at the first of
 * three passing checks, otherwise false.
 */
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.新疆
{
    public class PDFShowHelper : Common.PDFShowHelper
    {
        public override bool IsCefPdfType(string currentPdfType)
        {
            // This check ignores currentPdfType entirely.
            if (BasicDB.Instance.IsZhongZhaoProject && 
                (BasicDB.Instance.BZT_PdfOpenType == "99" || BasicDB.Instance.BZT_PdfOpenType=="203"))
            {
                return true;
            }
            if (currentPdfType.Equals(TBContext.Instance.EMPCAType) || currentPdfType.Equals(TBContext.Instance.EMPPdfType) || H5PdfTypeList.Contains(currentPdfType))
            {
                return true;
            }
            // The org and BZT open types count only when their matching IWebNetMode flag is also
            // set.
            if ((currentPdfType.Equals(BasicDB.Instance.OrgPdfOpenType) && BasicDB.Instance.OrgIWebNetMode) ||
                (currentPdfType.Equals(BasicDB.Instance.BZT_PdfOpenType) && BasicDB.Instance.BZT_IWebNetMode))
            {
                return true;
            }
            return false;
        }
    }
}

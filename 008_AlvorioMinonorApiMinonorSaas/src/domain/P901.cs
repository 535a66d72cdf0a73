/*
 * Carries seven independent yes/no outcomes for a document of this model. It derives from the
 * empty PDFModel, so it can be passed where a PDFModel is expected but must be cast back to read
 * the flags. Each flag starts false and changes only through its setter, so an unset flag and a
 * false result look the same.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P901 : PDFModel
    {
        /// <summary>
        /// No setter reads another flag, so all seven can be true or false in any mix.
        /// </summary>
        private bool priceCeiling;
        private bool supplierQualifications;
        private bool leaderQualifications;
        private bool zhaobiaovalidate;
        private bool bidPrice;
        /// <summary>
        /// The same two ideas appear in P904 as separate storage. P904 spells the second one
        /// pmqualification with a lower-case q, so the accessor names differ between the classes.
        /// </summary>
        private bool tenderQualification;
        private bool pmQualification;

        public bool isPriceCeiling()
        {
            return priceCeiling;
        }

        public void setPriceCeiling(bool priceCeiling)
        {
            this.priceCeiling = priceCeiling;
        }

        public bool isSupplierQualifications()
        {
            return supplierQualifications;
        }

        public void setSupplierQualifications(bool supplierQualifications)
        {
            this.supplierQualifications = supplierQualifications;
        }

        public bool isLeaderQualifications()
        {
            return leaderQualifications;
        }

        public void setLeaderQualifications(bool leaderQualifications)
        {
            this.leaderQualifications = leaderQualifications;
        }

        /// <summary>
        /// The lower-case spelling carries into isZhaobiaovalidate and setZhaobiaovalidate.
        /// </summary>
        public bool isZhaobiaovalidate()
        {
            return zhaobiaovalidate;
        }

        public void setZhaobiaovalidate(bool zhaobiaovalidate)
        {
            this.zhaobiaovalidate = zhaobiaovalidate;
        }

        public bool isBidPrice()
        {
            return bidPrice;
        }

        public void setBidPrice(bool bidPrice)
        {
            this.bidPrice = bidPrice;
        }

        public bool isTenderQualification()
        {
            return tenderQualification;
        }

        public void setTenderQualification(bool tenderQualification)
        {
            this.tenderQualification = tenderQualification;
        }

        public bool isPmQualification()
        {
            return pmQualification;
        }

        public void setPmQualification(bool pmQualification)
        {
            this.pmQualification = pmQualification;
        }
    }
}

/*
 * Carries ten yes/no flags for a document of this model. Each starts false and is changed only by
 * its own setter. None reads another, so any combination is possible, and an unset flag looks the
 * same as a false result. Code holding only a PDFModel must cast to P904 to read them, since the
 * base declares nothing.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P904 : PDFModel
    {
        private bool tendername;
        private bool tenderprice;
        private bool constructquality;
        private bool constructperiod;
        /// <summary>
        /// These share their ideas with P901's fields yet are separate storage. P901's
        /// pmQualification uses a capital Q where this class's pmqualification does not.
        /// </summary>
        private bool tenderQualification;
        private bool projectmanager;
        private bool pmqualification;
        private bool bankname;
        private bool bankaccount;
        /// <summary>
        /// sealinfo also appears in P905, P906, P908 and P909 as unrelated fields with the same
        /// isSealinfo and setSealinfo names, so a shared check must handle each type.
        /// </summary>
        private bool sealinfo;

        public bool isTendername()
        {
            return tendername;
        }

        public void setTendername(bool tendername)
        {
            this.tendername = tendername;
        }

        public bool isTenderprice()
        {
            return tenderprice;
        }

        public void setTenderprice(bool tenderprice)
        {
            this.tenderprice = tenderprice;
        }

        public bool isConstructquality()
        {
            return constructquality;
        }

        public void setConstructquality(bool constructquality)
        {
            this.constructquality = constructquality;
        }

        public bool isConstructperiod()
        {
            return constructperiod;
        }

        public void setConstructperiod(bool constructperiod)
        {
            this.constructperiod = constructperiod;
        }

        public bool isTenderQualification()
        {
            return tenderQualification;
        }

        public void setTenderQualification(bool tenderQualification)
        {
            this.tenderQualification = tenderQualification;
        }

        public bool isProjectmanager()
        {
            return projectmanager;
        }

        public void setProjectmanager(bool projectmanager)
        {
            this.projectmanager = projectmanager;
        }

        public bool isPmqualification()
        {
            return pmqualification;
        }

        public void setPmqualification(bool pmqualification)
        {
            this.pmqualification = pmqualification;
        }

        public bool isBankname()
        {
            return bankname;
        }

        public void setBankname(bool bankname)
        {
            this.bankname = bankname;
        }

        public bool isBankaccount()
        {
            return bankaccount;
        }

        public void setBankaccount(bool bankaccount)
        {
            this.bankaccount = bankaccount;
        }

        public bool isSealinfo()
        {
            return sealinfo;
        }

        public void setSealinfo(bool sealinfo)
        {
            this.sealinfo = sealinfo;
        }
    }
}

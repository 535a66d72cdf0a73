/*
 * Carries five yes/no flags for a document of this model, each false until its setter runs.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P905 : PDFModel
    {
        /// <summary>
        /// number is a flag, not a count.
        /// </summary>
        private bool number;
        private bool leaderName;
        private bool memberName;
        /// <summary>
        /// The field is named check but its accessors are isChecked and setChecked, so a search for
        /// the field name alone misses them.
        /// </summary>
        private bool check;
        private bool sealinfo;

        public bool isNumber()
        {
            return number;
        }

        public void setNumber(bool number)
        {
            this.number = number;
        }

        public bool isLeaderName()
        {
            return leaderName;
        }

        public void setLeaderName(bool leaderName)
        {
            this.leaderName = leaderName;
        }

        public bool isMemberName()
        {
            return memberName;
        }

        public void setMemberName(bool memberName)
        {
            this.memberName = memberName;
        }

        public bool isChecked()
        {
            return check;
        }

        public void setChecked(bool check)
        {
            this.check = check;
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

/*
 * Carries nine string fields that describe one biaoduan and its fabao. The fields are private and
 * reached through get and set pairs. Objects are filled either by the nine-argument constructor or
 * field by field with setters. No value is validated, so null or empty identifiers are stored
 * without complaint.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BiaoDuanInfoRequest
    {
        /// <summary>
        /// biaoduanguid and fabaoguid are separate identifier strings. Nothing here ties them to
        /// biaoduanno or fabaono, so a caller must keep each pair consistent.
        /// </summary>
        private string biaoduanguid;
        private string biaoduanno;
        private string biaoduanname;
        private string fabaono;
        private string fabaoname;
        private string jianshedanwei;
        private string dailiname;
        /// <summary>
        /// Stored as free text. No set of allowed values is enforced.
        /// </summary>
        private string projectjiaoyitype;
        private string fabaoguid;

        /// <summary>
        /// Leaves all nine fields null.
        /// </summary>
        public BiaoDuanInfoRequest()
        {

        }

        /// <summary>
        /// Argument order matters and is easy to get wrong. fabaono and fabaoname come fourth and
        /// fifth, but fabaoguid comes last, after projectjiaoyitype. All parameters are strings, so
        /// a misordered call compiles.
        /// </summary>
        public BiaoDuanInfoRequest(string biaoduanguid, string biaoduanno, string biaoduanname, string fabaono, string fabaoname, string jianshedanwei, string dailiname, string projectjiaoyitype, string fabaoguid)
        {
            this.biaoduanguid = biaoduanguid;
            this.biaoduanno = biaoduanno;
            this.biaoduanname = biaoduanname;
            this.fabaono = fabaono;
            this.fabaoname = fabaoname;
            this.jianshedanwei = jianshedanwei;
            this.dailiname = dailiname;
            this.projectjiaoyitype = projectjiaoyitype;
            this.fabaoguid = fabaoguid;

        }

        public string getBiaoduanguid()
        {
            return biaoduanguid;
        }

        public void setBiaoduanguid(string biaoduanguid)
        {
            this.biaoduanguid = biaoduanguid;
        }

        public string getBiaoduanno()
        {
            return biaoduanno;
        }

        public void setBiaoduanno(string biaoduanno)
        {
            this.biaoduanno = biaoduanno;
        }

        public string getBiaoduanname()
        {
            return biaoduanname;
        }

        public void setBiaoduanname(string biaoduanname)
        {
            this.biaoduanname = biaoduanname;
        }

        public string getFabaono()
        {
            return fabaono;
        }

        public void setFabaono(string fabaono)
        {
            this.fabaono = fabaono;
        }

        public string getFabaoname()
        {
            return fabaoname;
        }

        public void setFabaoname(string fabaoname)
        {
            this.fabaoname = fabaoname;
        }

        public string getJianshedanwei()
        {
            return jianshedanwei;
        }

        public void setJianshedanwei(string jianshedanwei)
        {
            this.jianshedanwei = jianshedanwei;
        }

        public string getDailiname()
        {
            return dailiname;
        }

        public void setDailiname(string dailiname)
        {
            this.dailiname = dailiname;
        }

        public string getProjectjiaoyitype()
        {
            return projectjiaoyitype;
        }

        public void setProjectjiaoyitype(string projectjiaoyitype)
        {
            this.projectjiaoyitype = projectjiaoyitype;
        }

        public string getFabaoguid()
        {
            return fabaoguid;
        }

        public void setFabaoguid(string fabaoguid)
        {
            this.fabaoguid = fabaoguid;
        }
    }
}

/*
 * Holds one result item as eleven private strings, each with a getter and setter. The first six
 * fields start as null. The last five start as empty strings, so a new object returns "" from
 * getOriginals, getExplanation, getLaw_basis, getFocus and getJudgment_basis, but null from the
 * other six getters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class NegativeYSHJObject
    {
        /// <summary>
        /// negativeno is a string, so it is compared and sorted as text, not as a number.
        /// </summary>
        private string negativeno;
        private string chaptertitle;
        private string disablecontentname;
        private string abnormalcontent;
        private string extendinfo;
        private string block;
        /// <summary>
        /// Because these start as "" rather than null, callers can concatenate or measure them
        /// without a null check. A setter passed null brings null back, though.
        /// </summary>
        private string originals = "";
        private string explanation = "";
        /// <summary>
        /// Fields with underscores keep them in their accessor names, for example getLaw_basis.
        /// </summary>
        private string law_basis = "";
        private string focus = "";
        private string judgment_basis = "";

        public string getNegativeno()
        {
            return negativeno;
        }

        public void setNegativeno(string negativeno)
        {
            this.negativeno = negativeno;
        }

        public string getChaptertitle()
        {
            return chaptertitle;
        }

        public void setChaptertitle(string chaptertitle)
        {
            this.chaptertitle = chaptertitle;
        }

        public string getDisablecontentname()
        {
            return disablecontentname;
        }

        public void setDisablecontentname(string disablecontentname)
        {
            this.disablecontentname = disablecontentname;
        }

        public string getAbnormalcontent()
        {
            return abnormalcontent;
        }

        public void setAbnormalcontent(string abnormalcontent)
        {
            this.abnormalcontent = abnormalcontent;
        }

        public string getExtendinfo()
        {
            return extendinfo;
        }

        public void setExtendinfo(string extendinfo)
        {
            this.extendinfo = extendinfo;
        }

        public string getBlock()
        {
            return block;
        }

        public void setBlock(string block)
        {
            this.block = block;
        }

        public string getOriginals()
        {
            return originals;
        }

        public void setOriginals(string originals)
        {
            this.originals = originals;
        }

        public string getExplanation()
        {
            return explanation;
        }

        public void setExplanation(string explanation)
        {
            this.explanation = explanation;
        }

        public string getLaw_basis()
        {
            return law_basis;
        }

        public void setLaw_basis(string law_basis)
        {
            this.law_basis = law_basis;
        }

        public string getFocus()
        {
            return focus;
        }

        public void setFocus(string focus)
        {
            this.focus = focus;
        }

        public string getJudgment_basis()
        {
            return judgment_basis;
        }

        public void setJudgment_basis(string judgment_basis)
        {
            this.judgment_basis = judgment_basis;
        }
    }
}

/*
 * Carries a projectguid string and an untyped ArrayList of assessitemcode values. ArrayList
 * elements are objects, so item types are not checked, and the setter stores the caller's list
 * reference.
 */
using System.Collections;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TPAssistBidPFDRequest
    {
        private string projectguid;

        private ArrayList assessitemcode;

        public string getProjectguid()
        {
            return projectguid;
        }

        public void setProjectguid(string projectguid)
        {
            this.projectguid = projectguid;
        }

        public ArrayList getAssessitemcode()
        {
            return assessitemcode;
        }

        public void setAssessitemcode(ArrayList assessitemcode)
        {
            this.assessitemcode = assessitemcode;
        }
    }
}

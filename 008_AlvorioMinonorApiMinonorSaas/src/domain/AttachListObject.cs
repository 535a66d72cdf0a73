/*
 * Pairs an attachment's stream string with its AttachInfo, in the form EnterpriseList keeps in its
 * attachment list. The AttachInfo is kept by reference, so later edits to that object show here.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class AttachListObject
    {
        private String attachstream;
        private AttachInfo attachInfo;

        public string getAttachstream()
        {
            return attachstream;
        }

        public void setAttachstream(string attachstream)
        {
            this.attachstream = attachstream;
        }

        public AttachInfo getAttachInfo()
        {
            return attachInfo;
        }

        public void setAttachInfo(AttachInfo attachInfo)
        {
            this.attachInfo = attachInfo;
        }
    }
}

/*
 * Groups a platformcode and an applyguid with a list of TBFileCheckPointInfoObject entries. All
 * three are private and reached through get and set pairs.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckPointListObject
    {
        private string platformcode;

        private string applyguid;

        /// <summary>
        /// The list stays null until set, so callers must check for null before they iterate. The
        /// setter keeps the caller's list reference, not a copy.
        /// </summary>
        private List<TBFileCheckPointInfoObject> checkPointInfoObjects;

        public string getPlatformcode()
        {
            return platformcode;
        }

        public void setPlatformcode(string platformcode)
        {
            this.platformcode = platformcode;
        }

        public string getApplyguid()
        {
            return applyguid;
        }

        public void setApplyguid(string applyguid)
        {
            this.applyguid = applyguid;
        }

        public List<TBFileCheckPointInfoObject> getCheckPointInfoObjects()
        {
            return checkPointInfoObjects;
        }

        public void setCheckPointInfoObjects(List<TBFileCheckPointInfoObject> checkPointInfoObjects)
        {
            this.checkPointInfoObjects = checkPointInfoObjects;
        }
    }


}

/*
 * Groups a platformcode and an applyguid with a list of TBFileCheckResultInfoObject entries, the
 * same layout TBFileCheckPointListObject uses for check points.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckResultListObject
    {
        private string platformcode;

        private string applyguid;

        /// <summary>
        /// The list is null until set, and the setter stores the reference that is passed in. A
        /// null list and an empty list stay distinct.
        /// </summary>
        private List<TBFileCheckResultInfoObject> checkResultInfoObjects;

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

        public List<TBFileCheckResultInfoObject> getCheckResultInfoObjects()
        {
            return checkResultInfoObjects;
        }

        public void setCheckResultInfoObjects(List<TBFileCheckResultInfoObject> checkResultInfoObjects)
        {
            this.checkResultInfoObjects = checkResultInfoObjects;
        }
    }
}

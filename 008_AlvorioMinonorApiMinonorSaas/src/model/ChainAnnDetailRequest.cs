/*
 * Carries the single gonggaoguid key for a ChainAnn detail query; the key stays null until
 * setGonggaoguid is called.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ChainAnnDetailRequest
    {
        private String gonggaoguid;

        public string getGonggaoguid()
        {
            return gonggaoguid;
        }

        public void setGonggaoguid(string gonggaoguid)
        {
            this.gonggaoguid = gonggaoguid;
        }
    }
}

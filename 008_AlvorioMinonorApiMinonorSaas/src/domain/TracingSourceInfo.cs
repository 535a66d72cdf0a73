/*
 * Names a source table and a source field as two plain strings. Nothing checks that the field
 * belongs to the table, and both are null until set.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class TracingSourceInfo
    {
        private String sourcetable;
        private String sourcefield;

        public string getSourcetable()
        {
            return sourcetable;
        }

        public void setSourcetable(string sourcetable)
        {
            this.sourcetable = sourcetable;
        }

        public string getSourcefield()
        {
            return sourcefield;
        }

        public void setSourcefield(string sourcefield)
        {
            this.sourcefield = sourcefield;
        }
    }
}

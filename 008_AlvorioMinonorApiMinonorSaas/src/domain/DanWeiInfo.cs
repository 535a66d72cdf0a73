/*
 * Groups a danweiname with a list of FileInfo. Both are null until set, and the list is kept by
 * reference, so the caller's later changes to it show here.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using System;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class DanWeiInfo
    {
        private String danweiname;
        /// <summary>
        /// FileInfo resolves to this namespace's class, because the enclosing namespace is searched
        /// before the using imports.
        /// </summary>
        private List<FileInfo> fileinfos;

        public string getDanweiname()
        {
            return danweiname;
        }

        public void setDanweiname(string danweiname)
        {
            this.danweiname = danweiname;
        }

        public List<FileInfo> getFileinfos()
        {
            return fileinfos;
        }

        public void setFileinfos(List<FileInfo> fileinfos)
        {
            this.fileinfos = fileinfos;
        }
    }
}

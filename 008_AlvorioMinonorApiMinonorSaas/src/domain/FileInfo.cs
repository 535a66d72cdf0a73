/*
 * Pairs a file's string content with its number. The class name clashes with System.IO.FileInfo,
 * so files that import System.IO must qualify it.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class FileInfo
    {
        // 文件流
        private string stream;
        //文件编号
        private String no;

        public string getStream()
        {
            return stream;
        }

        public void setStream(string stream)
        {
            this.stream = stream;
        }

        public string getNo()
        {
            return no;
        }
        public void setNo(string no)
        {
            this.no = no;
        }
    }
}

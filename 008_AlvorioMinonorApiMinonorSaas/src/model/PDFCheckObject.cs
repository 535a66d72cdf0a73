/*
 * Wraps a single scanfileinfo string for a PDF check result. The implicit default constructor
 * leaves it null.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * pdf核验对象
	 * 
	 */
    public class PDFCheckObject {
        //扫描件信息 base64位图片或者pdf
        private String scanfileinfo;

        public String getScanfileinfo() {
            return scanfileinfo;
        }

        public void setScanfileinfo(String scanfileinfo) {
            this.scanfileinfo = scanfileinfo;
        }
    }
}

/*
 * Carries one scanfileinfo string for an OCR result, set and read through its accessor pair and
 * null until set.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * ocr识别出服对象
	 * 
	 */
    public class OcrCheckObject {
        //扫描件信息 base64位图片或者pdf
        private String scanfileinfo;

        public String getScanfileinfo() {
            return scanfileinfo;
        }

        public void setScanfileinfo(String scanfileinfo) {
            this.scanfileinfo = scanfileinfo;
        }

        public OcrCheckObject() {
        }
    }
}

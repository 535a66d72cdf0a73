/*
 * Holds the four string parameters of an OCR request, pictype, templatetype, filepath and fileurl,
 * with no base class and no checks on their values.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * OCR文本识别请求对象
	 */
    public class OcrCheckRequest {
        //文件类型文件类型：BMP（*.bmp），JPEG（*.jpg,*.jpeg,*jpe）PNG（*.png）TIF（*.tif）GIF（*.gif）PDF（*.pdf）
        //默认是base64
        private String pictype;
        //模板类别单据（DJ）\营业执照（YYZZ）\身份证（SFZ）\原件图片（YJTP）说明：详细类别可查看：附录2、模板文件
        private String templatetype;
        //本地文件路径
        private String filepath;
        //文件路径
        private String fileurl;

        /// <summary>
        /// Every field stays null, pictype included, until its setter runs.
        /// </summary>
        public OcrCheckRequest() {
        }

        /**
		 * 构造方法
		 * @param pictype 文件类型
		 * @param templatetype  模板类型
		 * @param filepath 本地文件路径
		 * @param fileurl 文件路径
		 */
        public OcrCheckRequest(String pictype, String templatetype, String filepath, String fileurl) {
            // Each value is copied as given, so passing both filepath and fileurl stores both.
            // Choosing between them is left to whatever reads the request.
            this.pictype = pictype;
            this.templatetype = templatetype;
            this.filepath = filepath;
            this.fileurl = fileurl;
        }

        public String getPictype() {
            return pictype;
        }

        public void setPictype(String pictype) {
            this.pictype = pictype;
        }

        public String getTemplatetype() {
            return templatetype;
        }

        public void setTemplatetype(String templatetype) {
            this.templatetype = templatetype;
        }

        public String getFilepath() {
            return filepath;
        }

        public void setFilepath(String filepath) {
            this.filepath = filepath;
        }

        public String getFileurl() {
            return fileurl;
        }

        public void setFileurl(String fileurl) {
            this.fileurl = fileurl;
        }
    }
}

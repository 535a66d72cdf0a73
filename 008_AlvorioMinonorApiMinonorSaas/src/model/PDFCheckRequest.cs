/*
 * Collects the options of a PDF check request: check, file and template types, item type, three
 * alternative file sources, the seal and recognize-all flags, a data key, a list of Contain
 * entries and a PDFModel. Values are stored as given, and no setter validates a field or relates
 * it to another.
 */
using System;
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.domain;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * pdf核验请求对象
	 * 
	 */
    public class PDFCheckRequest {

        //核验类型[默认ebpu\xqc\xpj]
        private String checktype;
        //文件类型[PDF默认doc\docx\ofd\pdf]
        private String filetype;
        //模板类型(GCJS\YZJS\GCJL\GNGHYZ\BGSJ\PCZZH\DDZXR\WDWT\GGSDB\HETONG)
        private String templatetype;
        //准入还是落地(RU、LUO)  只有detailtype(tecscheme和docplan检查固定参数)
        private String itemtype;
        //本地文件路径[filepath和filestream和fileurl任选一个系统会自动识别]
        private String filepath;
        //文件流base64处理[filepath和filestream和fileurl任选一个系统会自动识别]
        private String filestream;
        //文件路径[filepath和filestream和fileurl任选一个系统会自动识别]
        private String fileurl;
        //是否识别章章是否识别印章信息<判断是否有无印章，不识别具体印章信息>默认FALSE
        private bool checkseal;
        //checktypesub存在的板块
        private bool isRecognizeAll = false;
        //golddata数据库文件重复性比较需要用到tecscheme和docplan里文件和golddata里gold_content文件一模一样比较，因此需要将golddata的mainkey存进去(sendbatchdata必传) 
        private String datakey;
        /// <summary>
        /// contains and pdfmodel hold references to caller-owned objects, and the getters hand back
        /// the same instances, so changes made through them show up in the request.
        /// </summary>
        private List<Contain> contains;
        private PDFModel pdfmodel;

        /// <summary>
        /// The parameterless constructor leaves strings and references null and both bools false:
        /// isRecognizeAll through its initialiser, checkseal through the bool default.
        /// </summary>
        public PDFCheckRequest() {
        }

        /**
         * 构造方法
         * @param checktype  核验类型
         * @param filetype   文件类型
         * @param templatetype  模板类型
         * @param itemtype     准入还是落地(RU、LUO)  只有detailtype(tecscheme和docplan检查固定参数)
         * @param filepath  本地文件路径
         * @param checkseal     是否识别章章是否识别印章信息<判断是否有无印章，不识别具体印章信息>默认FALSE
         * @param fileurl   文件路径
         *
         */
        public PDFCheckRequest(String checktype, String filetype, String templatetype, String itemtype, String filepath, bool checkseal, List<Contain> contains, String datakey, String fileurl,bool isRecognizeAll) {
            // The ten-argument constructor sets every field except filestream and pdfmodel, which
            // can only be filled through setFilestream and setPdfmodel. Its parameter order puts
            // contains, datakey and fileurl after checkseal, not beside filepath.
            this.checktype = checktype;
            this.filetype = filetype;
            this.templatetype = templatetype;
            this.itemtype = itemtype;
            this.filepath = filepath;
            this.checkseal = checkseal;
            this.contains = contains;
            this.datakey = datakey;
            this.fileurl = fileurl;
            // This assignment replaces the initialiser's false with the caller's value, so the
            // initialiser only matters on the parameterless path.
            this.isRecognizeAll = isRecognizeAll;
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

        /// <summary>
        /// Base64 content set here sits beside filepath and fileurl. The class does not clear the
        /// other two, so more than one source can be set at once.
        /// </summary>
        public String getFilestream() {
            return filestream;
        }

        public void setFilestream(String filestream) {
            this.filestream = filestream;
        }

        public String getChecktype() {
            return checktype;
        }

        public void setChecktype(String checktype) {
            this.checktype = checktype;
        }

        public String getFiletype() {
            return filetype;
        }

        public void setFiletype(String filetype) {
            this.filetype = filetype;
        }

        public String getItemtype() {
            return itemtype;
        }

        public void setItemtype(String itemtype) {
            this.itemtype = itemtype;
        }

        /// <summary>
        /// Returns false when neither the constructor nor setCheckseal supplied a value.
        /// </summary>
        public bool getCheckseal() {
            return checkseal;
        }

        public void setCheckseal(bool checkseal) {
            this.checkseal = checkseal;
        }

        public List<Contain> getContains() {
            return contains;
        }

        public void setContains(List<Contain> contains) {
            this.contains = contains;
        }

        public PDFModel getPdfmodel()
        {
            return pdfmodel;
        }

        public void setPdfmodel(PDFModel pdfmodel)
        {
            this.pdfmodel = pdfmodel;
        }

        public string getDatakey()
        {
            return datakey;
        }

        public void setDatakey(string datakey)
        {
            this.datakey = datakey;
        }

        public string getFileurl()
        {
            return fileurl;
        }

        public void setFileurl(string fileurl)
        {
            this.fileurl = fileurl;
        }

        /// <summary>
        /// Reads the flag stored by the ten-argument constructor or setIsRecognizeAll, or false
        /// otherwise.
        /// </summary>
        public bool getIsRecognizeAll()
        {
            return isRecognizeAll;
        }

        public void setIsRecognizeAll(bool isRecognizeAll)
        {
            this.isRecognizeAll = isRecognizeAll;
        }
    }
}

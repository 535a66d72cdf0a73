/*
 * Holds the inputs of a text check request: the section identifier, check types, title, content,
 * file name, file path, garbled-text codes, and two flags, one for checking only garbled text and
 * one for synchronous results. Values are stored as given, and nothing here checks the file name
 * suffix or chooses between path and content.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 敏感词请求对象
	 * 
	 */
    public class SensitiveRequest {

        //标段唯一标识
        private String datarowguid;
        //检测选项类型：1.敏感词、2.错别字、3.常识性错误、4.笔误  5.容错纠正  6.形似词 7.词语搭配 8.量词搭配 9.语法错误  
        private String checktype;
        //标题
        private String checktitle;
        //内容
        private String checkcontent;
        //文件名称必须带文件后缀
        private String checkfilename;
        //文件路径#同时存在文件路径和文件内容以文件路径为主
        private String filepath;
        //乱码检测，逗号分隔可为空，为空不检测乱码，627,628
        private String checkGarbled;
        //是否只检测乱码
		private bool isOnlyCheckGarbled;
        //默认false  为true则 同步返回结果
		private bool issync = false;

        /// <summary>
        /// Without arguments the strings stay null, issync keeps its false initialiser and
        /// isOnlyCheckGarbled gets the bool default of false.
        /// </summary>
        public SensitiveRequest() {
        }

        /**
         * 构造方法
         * @param datarowguid  标段唯一标识
         * @param checktype    检测选项类型
         * @param checktitle   标题
         * @param checkcontent  内容
         * @param checkfilename  文件名称
         * @param issync         是否同步返回结果
         * @param filepath       章节路径
         */
        public SensitiveRequest(String datarowguid, String checktype, String checktitle, String checkcontent, String checkfilename, bool issync, String filepath) {
            // The seven-argument constructor leaves checkGarbled and isOnlyCheckGarbled untouched,
            // so those must be set through their own setters. issync comes sixth, before filepath,
            // unlike the field order.
            this.datarowguid = datarowguid;
            this.checktype = checktype;
            this.checktitle = checktitle;
            this.checkcontent = checkcontent;
            this.checkfilename = checkfilename;
            this.issync = issync;
            this.filepath = filepath;
        }

        public String getDatarowguid() {
            return datarowguid;
        }

        public void setDatarowguid(String datarowguid) {
            this.datarowguid = datarowguid;
        }

        public String getChecktype() {
            return checktype;
        }

        public void setChecktype(String checktype) {
            this.checktype = checktype;
        }

        public String getChecktitle() {
            return checktitle;
        }

        public void setChecktitle(String checktitle) {
            this.checktitle = checktitle;
        }

        public String getCheckcontent() {
            return checkcontent;
        }

        public void setCheckcontent(String checkcontent) {
            this.checkcontent = checkcontent;
        }

        public String getCheckfilename() {
            return checkfilename;
        }

        public void setCheckfilename(String checkfilename) {
            this.checkfilename = checkfilename;
        }

        /// <summary>
        /// Reads the synchronous flag, which is false unless the constructor or setIssync set it.
        /// </summary>
        public bool isIssync() {
            return issync;
        }

        public void setIssync(bool issync) {
            this.issync = issync;
        }

        public String getFilepath() {
            return filepath;
        }

        public void setFilepath(String filepath) {
            this.filepath = filepath;
        }
       

        /// <summary>
        /// checkGarbled stays the raw comma-separated text, for example "627,628". Null or empty is
        /// passed through unchanged, since this class does not split it.
        /// </summary>
        public string getCheckGarbled()
        {
            return checkGarbled;
        }

        public void setCheckGarbled(string checkGarbled)
        {
            this.checkGarbled = checkGarbled;
        }

        public void setIsOnlyCheckGarbled(bool isOnlyCheckGarbled)
        {
            this.isOnlyCheckGarbled = isOnlyCheckGarbled;
        }

        /// <summary>
        /// getIsOnlyCheckHMF is the only reader of the flag that setIsOnlyCheckGarbled writes, so
        /// the two names must be used as a pair.
        /// </summary>
        public bool getIsOnlyCheckHMF()
        {
            return isOnlyCheckGarbled;
        }

    }
}

/*
 * Describes one finding of a text check: its check type, the found content, position, suggested
 * correction, category, level, error code, reference, source link, link type, sentence and page
 * number. Every field, including the numeric-looking ones, is a string with a plain get and set
 * pair.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * 敏感词对象
	 * 
	 */
    public class SensitiveObject {

        //检测类型   1.敏感词、2.错别字、3.常识性错误、4.笔误  5.容错纠正  6.形似词 7.词语搭配 8.量词搭配 9.语法错误  
        //10.重复词 11.专名纠正 12.后缀误用 13.成分赘余 14.成份残缺 15.语序不当 16.缺标点 17.重复标点 18.问号误用
        //19.引号问题 20.括号问题 21.书名号问题  22.顿号误用 23.破折号问题 24.逗号误用 25.分号误用 26.冒号误用
        //27.叹号误用 28.句号误用 29.省略号误用 30.着重号重复误用
        private String checkType;
        //检测到的内容
        private String content;
        //检测到的内容的位置
        private String position;
        //纠正后的内容
        private String correctWord;
        //类型   语言问题、内容条款问题、文件格式问题
        private String type;
        //级别 按照敏感等级分：高风险、中风险、低风险 分别映射1,2,3
        private String level; 
        //具体类型中的编号  对应excel文件
        private String errorcode;
        //检测到的内容的引用
        private String refer;
        //涉敏敏感词营销稿源链接
        private String errorurl;
        //稿源
        private String linktype;
        //检测到的内容的引用所在的句子
        private String sentence;
        //检测到的内容的引用所在的页码
        private String pagenumber;

        /// <summary>
        /// checkType holds the code number as text, for example "2" rather than 2, so comparisons
        /// must be string comparisons or the caller must parse it.
        /// </summary>
        public String getCheckType() {
            return checkType;
        }

        public void setCheckType(String checkType) {
            this.checkType = checkType;
        }

        public String getContent() {
            return content;
        }

        public void setContent(String content) {
            this.content = content;
        }

        /// <summary>
        /// position is kept as an opaque string; this class does not parse it into offsets.
        /// </summary>
        public String getPosition() {
            return position;
        }

        public void setPosition(String position) {
            this.position = position;
        }

        public String getCorrectWord() {
            return correctWord;
        }

        public void setCorrectWord(String correctWord) {
            this.correctWord = correctWord;
        }

        public String getType() {
            return type;
        }

        public void setType(String type) {
            this.type = type;
        }

        /// <summary>
        /// level is text as well, so ordering findings by level as strings works only while the
        /// codes stay single digits, since "10" would sort before "2".
        /// </summary>
        public String getLevel() {
            return level;
        }

        public void setLevel(String level) {
            this.level = level;
        }

        public String getErrorcode() {
            return errorcode;
        }

        public void setErrorcode(String errorcode) {
            this.errorcode = errorcode;
        }

        public String getRefer() {
            return refer;
        }

        public void setRefer(String refer) {
            this.refer = refer;
        }

        public String getErrorurl() {
            return errorurl;
        }

        public void setErrorurl(String errorurl) {
            this.errorurl = errorurl;
        }

        public String getLinktype() {
            return linktype;
        }

        public void setLinktype(String linktype) {
            this.linktype = linktype;
        }

        /// <summary>
        /// sentence and refer are independent fields; setting one never fills the other.
        /// </summary>
        public String getSentence() {
            return sentence;
        }

        public void setSentence(String sentence) {
            this.sentence = sentence;
        }

        /// <summary>
        /// pagenumber is a string, so a missing page reads as null rather than zero.
        /// </summary>
        public String getPagenumber() {
            return pagenumber;
        }

        public void setPagenumber(String pagenumber) {
            this.pagenumber = pagenumber;
        }
    }
}

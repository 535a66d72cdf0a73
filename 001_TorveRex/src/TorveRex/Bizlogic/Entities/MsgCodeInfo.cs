/*
 * Holds one message record as plain strings: code, picture, title, description, content, type,
 * address and action button. It has no logic, so any value, including null, is stored and returned
 * unchanged.
 */
using System;

namespace TorveRex.Bizlogic.Entities
{
    /// <summary>
    /// Marked serializable so that runtime serializers that honour the attribute can write and
    /// restore all eight backing fields.
    /// </summary>
    [Serializable]
    public  class MsgCodeInfo
    {
        /// <summary>
        /// Only the property setters assign these fields, so every property reads null until a
        /// caller sets it.
        /// </summary>
        private string _msgcode;
        private string _msgpic;
        private string _msgtitle;
        private string _msgdesp;
        private string _msgcontent;
        private string _msgtype;
        private string _msgurl;
        private string _msgBtn;
        public MsgCodeInfo() { }
        /// <summary>
        /// 消息代码
        /// </summary>
        public string MsgCode
        {
            get { return _msgcode; }
            set { _msgcode = value; }
        }

        /// <summary>
        /// 消息图片
        /// </summary>
        public string MsgPic
        {
            get { return _msgpic; }
            set { _msgpic = value; }
        }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string MsgTitle
        {
            get { return _msgtitle; }
            set { _msgtitle = value; }
        }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Msgcontent
        {
            get { return _msgcontent; }
            set { _msgcontent = value; }
        }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgType
        {
            get { return _msgtype; }
            set { _msgtype = value; }
        }
        /// <summary>
        /// 消息描述
        /// </summary>
        public string MsgDesp
        {
            get { return _msgdesp; }
            set { _msgdesp = value; }
        }
        /// <summary>
        /// 消息地址
        /// </summary>
        public string MsgUrl
        {
            get { return _msgurl; }
            set { _msgurl = value; }
        }
        /// <summary>
        /// 消息操作按钮：1-看该项目，2-联系平台
        /// </summary>
        public string MsgBtn
        {
            get { return _msgBtn; }
            set { _msgBtn = value; }
        }
    }
}

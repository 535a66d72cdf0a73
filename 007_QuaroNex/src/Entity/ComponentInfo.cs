/*
 * Plain data holder for five string values, each kept in a private field and passed through a
 * get/set property unchanged, without validation or conversion.
 */
namespace QuaroNex.Entity
{
    public class ComponentInfo
    {
        private string _appkey;
        public string appkey
        {
            get { return _appkey; }
            set { _appkey = value; }
        }
        private string _timestamp;
        /// <summary>
        /// Stored as plain text, so no date or number format is checked; any string, null included,
        /// is kept as given.
        /// </summary>
        public string timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
        private string _sign;
        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }
        private string _platformcode;
        public string platformcode
        {
            get { return _platformcode; }
            set { _platformcode = value; }
        }
        private string _curQDDLLInfo;
        public string curQDDLLInfo
        {
            get { return _curQDDLLInfo; }
            set { _curQDDLLInfo = value; }
        }
    }
}

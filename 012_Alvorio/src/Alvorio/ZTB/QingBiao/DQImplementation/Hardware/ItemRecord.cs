/*
 * Holds five strings about one sign-in, each kept in a private field and exposed through a get/set
 * property that stores and returns the value unchanged, with no checks or formatting.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.Hardware
{
    public class ItemRecord
    {
        /// <summary>
        /// Each field backs exactly one property below, and no other member reads or writes it.
        /// </summary>
        private string _WJGHSJ;
        private string _QDGHSJ;
        private string _WKDZ;
        private string _CPUXLH;
        private string _YPXLH;

        /// <summary>
        /// WJGHSJ has no doc comment but works like the others.
        /// </summary>
        public string WJGHSJ
        {
            get { return _WJGHSJ; }
            set { _WJGHSJ = value; }
        }

        /// <summary>
        /// 签到(开始签到时间):取自软件自动获取的服务器签到时间(开始签到时间,潜在投标人使用软件即玉点按钮触发的服务器时间,精确到20XX年X月X日XX时XX分XX秒)
        /// </summary>
        public string QDGHSJ
        {
            get { return _QDGHSJ; }
            set { _QDGHSJ = value; }
        }

        /// <summary>
        ///签到IP地址:取自潜在投标人点击<签到)>按钮触发时作为客户端登录互联网的网关地址(如因特网IP地址:127.0.0.x,其中x为01-254)
        /// </summary>
        public string WKDZ
        {
            get { return _WKDZ; }
            set { _WKDZ = value; }
        }

        /// <summary>
        /// 签到电脑CPU序列号:取自潜在投标人点击《签到》按钮触发时工作计算机中CPU的序列号
        /// </summary>
        public string CPUXLH
        {
            get { return _CPUXLH; }
            set { _CPUXLH = value; }
        }

        /// <summary>
        /// 签到电脑硬盘序列号:取自潜在投标人点击《签到》按钮触发时工作计算机中硬盘的序列号
        /// </summary>
        public string YPXLH
        {
            get { return _YPXLH; }
            set { _YPXLH = value; }
        }

        /// <summary>
        /// The empty constructor assigns nothing, so every property of a new record is null until a
        /// caller sets it.
        /// </summary>
        public ItemRecord()
        {
            
        }
    }
}

/*
 * Holds four strings in a plain mutable record. WJGHSJ and QDGHSJ repeat the two properties of
 * EntityRecord, but neither class derives from the other, so one cannot stand in for the other.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.Hardware
{
    public class ExemptionDeclaration
    {
        private string wjghsj;
        private string qdghsj;
        private string jmsxlh;
        private string jmssyr;
        public string WJGHSJ
        {
            get
            {
                return wjghsj;
            }
            set
            {
                wjghsj = value;
            }
        }
        public string QDGHSJ
        {
            get
            {
                return qdghsj;
            }
            set
            {
                qdghsj = value;
            }
        }
        /// <summary>
        /// JMSXLH and JMSSYR appear only in this class, and like the others they keep whatever
        /// value is assigned, null included.
        /// </summary>
        public string JMSXLH
        {
            get
            {
                return jmsxlh;
            }
            set
            {
                jmsxlh = value;
            }
        }
        public string JMSSYR
        {
            get
            {
                return jmssyr;
            }
            set
            {
                jmssyr = value;
            }
        }
    }
}

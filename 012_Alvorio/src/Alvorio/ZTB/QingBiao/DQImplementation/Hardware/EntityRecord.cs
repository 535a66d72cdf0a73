/*
 * Holds two strings, WJGHSJ and QDGHSJ, in a plain mutable record with no validation or
 * conversion.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.Hardware
{
    public class EntityRecord
    {
        private string wjghsj;
        private string qdghsj;
        /// <summary>
        /// Each setter stores the string as given, null or empty included, and an unset property
        /// reads as null.
        /// </summary>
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
    }
}

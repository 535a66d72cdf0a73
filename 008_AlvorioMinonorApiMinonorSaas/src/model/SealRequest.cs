/*
 * Describes a request to place marks on a file at fileurl. Three bool flags select the marks:
 * needSeal, needSign and needPersonSeal. Each mark has a box given by four ints, a left-up corner
 * and a right-down corner. Values are auto-properties, so they can be set directly or through the
 * Java-style get, set and is methods, which read the same storage. Every flag starts false and
 * every coordinate starts at 0.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class SealRequest
    {
        /// <summary>
        /// fileurl has no initializer, so it is null until set.
        /// </summary>
        public string fileurl { get; set; }
        /// <summary>
        /// The explicit "= false" matches the C# default for bool. Removing it would not change
        /// behavior, but it shows that no mark is requested unless a caller turns it on.
        /// </summary>
        public bool needSeal
        {
            get;
            set;
        } = false;

        public bool needSign
        {
            get;
            set;
        } = false;

        public bool needPersonSeal
        {
            get;
            set;
        } = false;

        /// <summary>
        /// The four seal values form one rectangle. For example, a box from (100, 200) to (300,
        /// 400) sets sealLeftUpX 100, sealLeftUpY 200, sealRightDownX 300 and sealRightDownY 400.
        /// Nothing checks that left-up values are smaller than right-down values, or that any value
        /// is non-negative.
        /// </summary>
        public int sealLeftUpX
        {
            get;
            set;
        } = 0;

        public int sealLeftUpY
        {
            get;
            set;
        } = 0;

        public int sealRightDownX
        {
            get;
            set;
        } = 0;


        public int sealRightDownY
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// The sign box uses the same four-corner layout as the seal box, and all four values
        /// default to 0.
        /// </summary>
        public int signLeftUpX
        {
            get;
            set;
        } = 0;

        public int signLeftUpY
        {
            get;
            set;
        } = 0;

        public int signRightDownX
        {
            get;
            set;
        } = 0;

        public int signRightDownY
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// The person seal box also uses the same layout, with all four values at 0 until set.
        /// </summary>
        public int personSealLeftUpX
        {
            get;
            set;
        } = 0;

        public int personSealLeftUpY
        {
            get;
            set;
        } = 0;

        public int personSealRightDownX
        {
            get;
            set;
        } = 0;

        public int personSealRightDownY
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// The Java-style accessors wrap the auto-properties above. Assigning through either path
        /// changes the same value.
        /// </summary>
        public string getFileurl()
        {
            return fileurl;
        }

        public void setFileurl(string fileurl)
        {
            this.fileurl = fileurl;
        }

        public bool getNeedSeal()
        {
            return needSeal;
        }

        public void setNeedSeal(bool needSeal)
        {
            this.needSeal = needSeal;
        }

        public bool getNeedSign()
        {
            return needSign;
        }

        public void setNeedSign(bool needSign)
        {
            this.needSign = needSign;
        }

        /// <summary>
        /// The getter for this flag is named isNeedPersonSeal, unlike getNeedSeal and getNeedSign.
        /// Callers must use this name.
        /// </summary>
        public bool isNeedPersonSeal()
        {
            return needPersonSeal;
        }

        public void setNeedPersonSeal(bool needPersonSeal)
        {
            this.needPersonSeal = needPersonSeal;
        }

        public int getSealLeftUpX()
        {
            return sealLeftUpX;
        }

        public void setSealLeftUpX(int sealLeftUpX)
        {
            this.sealLeftUpX = sealLeftUpX;
        }

        public int getSealLeftUpY()
        {
            return sealLeftUpY;
        }

        public void setSealLeftUpY(int sealLeftUpY)
        {
            this.sealLeftUpY = sealLeftUpY;
        }

        public int getSealRightDownX()
        {
            return sealRightDownX;
        }

        public void setSealRightDownX(int sealRightDownX)
        {
            this.sealRightDownX = sealRightDownX;
        }

        public int getSealRightDownY()
        {
            return sealRightDownY;
        }

        public void setSealRightDownY(int sealRightDownY)
        {
            this.sealRightDownY = sealRightDownY;
        }

        public int getSignLeftUpX()
        {
            return signLeftUpX;
        }

        public void setSignLeftUpX(int signLeftUpX)
        {
            this.signLeftUpX = signLeftUpX;
        }

        public int getSignLeftUpY()
        {
            return signLeftUpY;
        }

        public void setSignLeftUpY(int signLeftUpY)
        {
            this.signLeftUpY = signLeftUpY;
        }

        public int getSignRightDownX()
        {
            return signRightDownX;
        }

        public void setSignRightDownX(int signRightDownX)
        {
            this.signRightDownX = signRightDownX;
        }

        public int getSignRightDownY()
        {
            return signRightDownY;
        }

        public void setSignRightDownY(int signRightDownY)
        {
            this.signRightDownY = signRightDownY;
        }

        public int getPersonSealLeftUpX()
        {
            return personSealLeftUpX;
        }

        public void setPersonSealLeftUpX(int personSealLeftUpX)
        {
            this.personSealLeftUpX = personSealLeftUpX;
        }

        public int getPersonSealLeftUpY()
        {
            return personSealLeftUpY;
        }

        public void setPersonSealLeftUpY(int personSealLeftUpY)
        {
            this.personSealLeftUpY = personSealLeftUpY;
        }

        public int getPersonSealRightDownX()
        {
            return personSealRightDownX;
        }

        public void setPersonSealRightDownX(int personSealRightDownX)
        {
            this.personSealRightDownX = personSealRightDownX;
        }

        public int getPersonSealRightDownY()
        {
            return personSealRightDownY;
        }

        public void setPersonSealRightDownY(int personSealRightDownY)
        {
            this.personSealRightDownY = personSealRightDownY;
        }
    }
}

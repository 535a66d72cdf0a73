/*
 * Describes one day with a date string and two int flags. The fields are public and also wrapped
 * by getters and setters, so both paths read and write the same storage.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class WorkingdayObject
    {
        public String wDate;
        /// <summary>
        /// The flags are ints, not bools. Any int is accepted, and nothing ties isWorkingday to
        /// isWeekend.
        /// </summary>
        public int isWorkingday;

        public int isWeekend;

        public  string getwDate()
        {
            return wDate;
        }

        public  void setwDate(string wDate)
        {
            this.wDate = wDate;
        }

        public  int getIsWorkingday()
        {
            return isWorkingday;
        }

        public  void setIsWorkingday(int isWorkingday)
        {
            this.isWorkingday = isWorkingday;
        }

        public  int getIsWeekend()
        {
            return isWeekend;
        }

        public  void setIsWeekend(int isWeekend)
        {
            this.isWeekend = isWeekend;
        }
    }
}

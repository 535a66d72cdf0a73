/*
 * Holds one index item as private fields exposed through get/set pairs; item_code, parentcode and
 * levelitem_code are kept as separate strings, so the class itself builds no tree and checks no
 * link between parent and child codes.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IndexObject
    {
       /// <summary>
       /// itemlevel is a string, not a number, so sorting by it orders text, placing "10" before
       /// "2".
       /// </summary>
       private string itemlevel;
       private string item_code;

       /// <summary>
       /// The only numeric field; it defaults to 0 when never set.
       /// </summary>
       private int year;
       private string parentcode;
       private string levelitem_code;
       /// <summary>
       /// isproject and isable are strings rather than bools, so their accepted values are whatever
       /// the producer sends and are not checked here.
       /// </summary>
       private string isproject;
       /// <summary>
       /// Stored as given; nothing here builds it from item_text or the level codes.
       /// </summary>
       private string formulalevelnewfullname;
       private string item_text;
       private string isable;
       private string datano;
       /// <summary>
       /// groupguid and rowguid are independent strings with no format or uniqueness check.
       /// </summary>
       private string groupguid ;
       private string rowguid;

       public string getItemlevel()
        {
            return itemlevel;
        }

        public void setItemlevel(string itemlevel)
        {
            this.itemlevel = itemlevel;
        }

        public string getItem_code()
        {
            return item_code;
        }

        public void setItem_code(string item_code)
        {
            this.item_code = item_code;
        }

        public int getYear()
        {
            return year;
        }

        /// <summary>
        /// Accepts any int, including 0 or negatives, without range checks.
        /// </summary>
        public void setYear(int year)
        {
            this.year = year;
        }

        public string getParentcode()
        {
            return parentcode;
        }

        public void setParentcode(string parentcode)
        {
            this.parentcode = parentcode;
        }

        public string getLevelitem_code()
        {
            return levelitem_code;
        }

        public void setLevelitem_code(string levelitem_code)
        {
            this.levelitem_code = levelitem_code;
        }

        public string getIsproject()
        {
            return isproject;
        }

        public void setIsproject(string isproject)
        {
            this.isproject = isproject;
        }

        public string getFormulalevelnewfullname()
        {
            return formulalevelnewfullname;
        }

        public void setFormulalevelnewfullname(string formulalevelnewfullname)
        {
            this.formulalevelnewfullname = formulalevelnewfullname;
        }

        public string getItem_text()
        {
            return item_text;
        }

        public void setItem_text(string item_text)
        {
            this.item_text = item_text;
        }

        public string getIsable()
        {
            return isable;
        }

        public void setIsable(string isable)
        {
            this.isable = isable;
        }

        public string getDatano()
        {
            return datano;
        }

        public void setDatano(string datano)
        {
            this.datano = datano;
        }

        public string getGroupguid()
        {
            return groupguid;
        }

        public void setGroupguid(string groupguid)
        {
            this.groupguid = groupguid;
        }

        public string getRowguid()
        {
            return rowguid;
        }

        public void setRowguid(string rowguid)
        {
            this.rowguid = rowguid;
        }

    }
}

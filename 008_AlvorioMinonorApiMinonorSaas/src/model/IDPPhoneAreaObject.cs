/*
 * Holds six strings for a phone area lookup: zip, province, city, company, areacode and card. Each
 * field is public and also has a getter and setter, so direct access and the accessors read the
 * same storage.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPPhoneAreaObject
    {
        /// <summary>
        /// zip and areacode are strings, so leading zeros survive. Nothing checks their length or
        /// that they contain only digits.
        /// </summary>
        public string zip;

        public string province;

        public string city;

        public string company;

        public string areacode;

        public string card;

        public string getZip()
        {
            return zip;
        }

        public void setZip(string zip)
        {
            this.zip = zip;
        }

        public string getProvince()
        {
            return province;
        }

        public void setProvince(string province)
        {
            this.province = province;
        }

        public string getCity()
        {
            return city;
        }

        public void setCity(string city)
        {
            this.city = city;
        }

        public string getCompany()
        {
            return company;
        }

        public void setCompany(string company)
        {
            this.company = company;
        }

        public string getAreacode()
        {
            return areacode;
        }

        public void setAreacode(string areacode)
        {
            this.areacode = areacode;
        }

        public string getCard()
        {
            return card;
        }

        public void setCard(string card)
        {
            this.card = card;
        }
    }
}

/*
 * Holds five counts and rates as public strings: abilityNum, totalUsed, abilityFrequency,
 * platformNum and usedPerDay. Each also has a getter and setter that read the same field.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPStatisticsObject
    {
        /// <summary>
        /// Numeric-looking values are kept as text. A caller must parse them and handle null, empty
        /// or non-numeric strings itself, because nothing here checks their format.
        /// </summary>
        public string abilityNum;

        public string totalUsed;

        public string abilityFrequency;

        public string platformNum;

        public string usedPerDay;

        public string getAbilityNum()
        {
            return abilityNum;
        }

        public void setAbilityNum(string abilityNum)
        {
            this.abilityNum = abilityNum;
        }

        public string getTotalUsed()
        {
            return totalUsed;
        }

        public void setTotalUsed(string totalUsed)
        {
            this.totalUsed = totalUsed;
        }

        public string getAbilityFrequency()
        {
            return abilityFrequency;
        }

        public void setAbilityFrequency(string abilityFrequency)
        {
            this.abilityFrequency = abilityFrequency;
        }

        public string getPlatformNum()
        {
            return platformNum;
        }

        public void setPlatformNum(string platformNum)
        {
            this.platformNum = platformNum;
        }

        public string getUsedPerDay()
        {
            return usedPerDay;
        }

        public void setUsedPerDay(string usedPerDay)
        {
            this.usedPerDay = usedPerDay;
        }
    }
}

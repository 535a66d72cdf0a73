/*
 * Carries a single string, averagetime, through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class AverageJiaoyiObject
    {
        private string averagetime;

        public string getAveragetime()
        {
            return averagetime;
        }

        public void setAveragetime(string averagetime)
        {
            this.averagetime = averagetime;
        }
    }
}
